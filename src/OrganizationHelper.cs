/*
 * Holds the helper unit chosen on the organization screen. StateInitialize picks from the loaded
 * units the one whose ID equals the user's ReinforcementUnitId. HelperChangeUnit replaces it when
 * an icon is tapped, and SetHelper rebuilds its SD model under the helper slot. SaveHelper sends
 * the helper's ID to the server, reloads the user, then runs the caller's continuation.
 */
using Belrador.System.API;
using System;
using UnityEngine;

public class OrganizationHelper: MonoBehaviour
{
	/// <summary>
	/// 助っ人ユニット.
	/// </summary>
	/// <value>The helper unit.</value>
	public Unit HelperUnit
	{
		get
		{
			return m_Helper.GetUnit();
		}
	}

	/// <summary>
	/// 編成オブジェクト.
	/// </summary>
	[SerializeField]
	private Organization	m_Organization = null;

	/// <summary>
	/// 助っ人確認オブジェクト.
	/// </summary>
	[SerializeField]
	private PartyMemberInfo	m_Helper = null;

	/// <summary>
	/// sdユニットを表示するカメラ.
	/// </summary>
	[SerializeField]
	private Camera m_SDUnitCamera = null;


	/// <summary>
	/// 初期化.
	/// </summary>
	public void StateInitialize( Unit[] unitlist )
	{
		// Stops at the first match; if no unit matches, m_Helper keeps whatever it already held.
		foreach ( Unit i in unitlist ) {
			if ( i.ID == DataManager.Instance.User.ReinforcementUnitId ) {
				m_Helper.SetUnit( i );
				break;
			}
		}
	}

	/// <summary>
	/// 助っ人変更.
	/// </summary>
	public void SetHelper()
	{	
		//メンバー情報変更.
		SDUnit.DestorySDUnit();
		GameObject sd = SDUnit.CreateInstance( m_Helper.GetUnit(), m_SDUnitCamera, this.gameObject, false, true, false );
		sd.transform.parent = m_Helper.transform;
		sd.transform.localPosition  = new Vector3( -65, -65, 0 );
		sd.transform.localScale     = new Vector3( 55, 55, 55 );
	}

	/// <summary>
	/// 助っ人保存.
	/// </summary>
	public void SaveHelper( Action callback )
	{
		// A failure of either the server call or the user reload sends the player to Home, and the
		// callback is not run.
		Server.Instance.ReinforcementsSet(m_Helper.GetUnit().ID, (ReinforcementsSetResponse response) => {

			DataManager.Instance.ReloadUser((user) => {
				if ( callback != null ) {
					callback();
					// Cleared after the first call, so the continuation runs at most once.
					callback = null;
				}
			}, () => {
				CommonUIMain.GotoNextScene("Home", false, null, null);
			}, false);
		}, () => {
			CommonUIMain.GotoNextScene("Home", false, null, null);
		});

	}

	/// <summary>
	/// 団員選択ボタンを押した時.
	/// </summary>
	public void HelperChangeUnit( GameObject obj )
	{
		Unit unit   = obj.GetComponent<UnitIcon>().UnitData;
		// The helper shows its SD model at index 0.
		SDUnit.ChangeInstance( unit, 0 );
		m_Helper.SetUnit( unit );
	}
}
