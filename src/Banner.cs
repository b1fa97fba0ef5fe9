using UnityEngine;

/// <summary>
/// ガチャバナー
/// </summary>
[RequireComponent(typeof(UIDragScrollView))]
public class Banner : MonoBehaviour 
{

	/// <summary>
	/// The call object.
	/// 呼び出し元
	/// </summary>
	private GameObject m_CallObject;
	
	/// <summary>
	/// ガチャコード
	/// </summary>
	public	string	GachaCode;
	
	private TutorialPhaseController m_phaseCtl;
	private bool m_init = false;
	private bool m_NotClick = false;

	void Awake()
	{
		// チュートリアル中はスクロールさせない
		if( !TutorialProgress.IsFinished )
		{
			// Drag scrolling is disabled while the tutorial is unfinished and is not re-enabled in
			// this class.
			UIDragScrollView dragScrollView = GetComponent<UIDragScrollView>();
			if( null != dragScrollView ) dragScrollView.enabled = false;
		}
	}
	
	void OnEnable()
	{
		// m_init becomes true only in the callback, so clicks are ignored until the controller
		// arrives.
		if( m_init ) return;

		TutorialPhaseController.GetInstanceAsync(this, ( ctl ) =>
		{
			m_phaseCtl = ctl;
			m_init = true;
		} );
	}

	/// <summary>
	/// クリック
	/// </summary>
	public void OnClick()
	{
		if( !m_init ) return;

		if( m_NotClick ) return;

		MstGacha mstGacha = MstGacha.FindByCode( GachaCode );
		Gacha gacha = new Gacha(mstGacha);


		// チュートリアル処理
		if( m_phaseCtl.IsShown )
		{
			// During the tutorial, the Gacha scene opens only after the ticket is added, user
			// status is reloaded and the phase is finished.
			m_phaseCtl.HideCurrentStep();
			
			// チケット追加
			Server.Instance.TutorialsAddTicket(
				Tutorial.Phase.No23_Gacha, 
				( res ) =>
				{
					CommonUIMain.Instance.ReloadUserStatus( (user) =>
					{
						m_phaseCtl.Finish();

						CommonUIMain.GotoNextScene( "Gacha", parameter: gacha );
					});
					
				},
				null );
			
		}
		// 通常処理 //
		else
		{
			CommonUIMain.GotoNextScene( "Gacha", parameter: gacha );
		}
	}
	
	/// <summary>
	/// 呼び出し元セット
	/// </summary>
	/// <param name="obj">オブジェクト</param>
	public void SetCallObject( GameObject obj )
	{
		m_CallObject = obj;
	}

	/// <summary>
	/// Raises the press event.
	/// </summary>
	/// <param name="isDown">If set to <c>true</c> is down.</param>
	private void OnPress( bool isDown )
	{
		// プレスリリース
		if( null == m_CallObject ) return;
		// OnDragBanner is sent only on release, and only after SetCallObject has been given an
		// object.
		if( isDown ) return;

		m_CallObject.SendMessage( "OnDragBanner" );
	}

	public bool NotClick
	{
		set{ m_NotClick = value; }
	}
}
