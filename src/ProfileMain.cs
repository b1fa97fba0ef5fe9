/*
 * Shows and edits the player's profile. Start waits until CommonUI.UserData exists, starts loading
 * the character-check data, then fetches the unit list. It picks the reinforcement unit from that
 * list and fills labels, level progress, element badges and the SD unit view. On leaving,
 * BeforeExitScene blocks the exit until both the name and the comment are non-empty. It then sends
 * them with UserUpdate and reloads the user status before allowing the scene to close. Input
 * handlers strip line breaks and spaces from the text and pass it through FontKindCheck.
 */
using UnityEngine;
using System.Collections;
using System;

public class ProfileMain : BelradorUIMain
{
    [SerializeField]
    private UIInput m_userName;

    [SerializeField]
    private UIInput m_userComment;

    [SerializeField]
    private UILabel m_crystal;

    [SerializeField]
    private UILabel m_level;

    [SerializeField]
    private UILabel m_maxLevel;

    [SerializeField]
    private UILabel m_gold;

    [SerializeField]
    private UILabel m_exp;

	[SerializeField]
	private UILabel m_knightsId;
	
	[SerializeField]
	private UISprite m_ExpBar;
	
	[SerializeField]
	private UISprite[] m_badgeFire;
	
	[SerializeField]
	private UISprite[] m_badgeWater;
    
	[SerializeField]
	private UISprite[] m_badgeThunder;

	[SerializeField]
	private UILabel m_unitLv;
	
	[SerializeField]
	private UILabel m_unitHp;
	
	[SerializeField]
	private UILabel m_unitAttack;

    [SerializeField]
    private SDUnit m_sdUnit;

    [SerializeField]
    private Camera m_SDCamera;

    /// <summary>
    /// Set once in Start, before the unit request is sent.
    /// </summary>
    private User m_user;

    /// <summary>
    /// Stays null when no unit's ID matches ReinforcementUnitId, and every unit-related display
    /// step then skips.
    /// </summary>
    private Unit m_unit;

    /// <summary>
    /// 外字データ検索クラス
    /// </summary>
	private FontKind m_FontKind = new FontKind();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {
        yield return base.StartCoroutine(base.Start());
        while (CommonUI.UserData == null) yield return null;

        m_user = CommonUI.UserData;

        // 外字チェック用データロード開始処理
        m_FontKind.StartFontKindDataLoad();



        // データ登録
        DataManager.Instance.GetUnitsWithWeaponList()
            .Then(units => {

                // Array.Find returns null when nothing matches, so DrawProfile can run without a
                // unit.
                m_unit = System.Array.Find(units, u => u.ID == m_user.ReinforcementUnitId);

                DrawProfile();
                CommonUIMain.Instance.ShowCommonUI(false, false, true);
            })
            .Catch(ex => { 
                // エラーが発生したらHomeに戻る
                CommonUIMain.GotoNextScene("Home");
            });
    }

    /// <summary>
    /// プロフィール情報をセットする
    /// </summary>
    void DrawProfile()
    {
        // Reads CommonUI.UserData at call time, not the m_user copy taken in Start.
        User user = CommonUI.UserData;

        m_userName.value = user.Name;
        m_userComment.value = user.Comment;
        m_crystal.text = user.Crystal.ToString();
        m_gold.text = user.Gold.ToString();
        m_level.text = user.Lv.ToString();
        m_maxLevel.text = user.LvMax.ToString();
		m_knightsId.text = user.KnightsId;

		// At or above the level cap, remaining experience is shown as "0" and the bar as empty
		// rather than full.
		if( user.Lv >= user.LvMax )
		{
			m_exp.text = "0";
			m_ExpBar.fillAmount = 0;
		}
		else
		{
			// Remaining experience equals NextTotalExp minus CurrentExp, for example 500 − 320
			// shows "180". The bar uses ExpRatio directly as its fill amount.
			m_exp.text = string.Format( "{0}", (user.GetLevelCalc().NextTotalExp - user.GetLevelCalc().CurrentExp) );
			m_ExpBar.fillAmount = user.GetLevelCalc().ExpRatio;
		}

		if( m_unit != null )
		{
	        // Each badge array is paired with its own element code (1, 2, 3). Only the array whose
	        // code equals the unit's Element shows a sprite; the other two are hidden entirely.
	        SetBadge(m_badgeFire,1,m_unit.Attribute.Element,m_unit.Attribute.RareRank);
	        SetBadge(m_badgeWater,2,m_unit.Attribute.Element,m_unit.Attribute.RareRank);
	        SetBadge(m_badgeThunder,3,m_unit.Attribute.Element,m_unit.Attribute.RareRank);

			m_unitLv.text = m_unit.Level.ToString();
			m_unitHp.text = m_unit.Parameter.MaxHitPoint.ToString();
			m_unitAttack.text = m_unit.Parameter.Attack.ToString();
		}


		if( m_unit != null ) 
		{
			m_sdUnit.UnitData = m_unit;
		}
    }

	/// <summary>
	/// Shows only the sprite at index rareRank − 1. For example, rareRank 3 in a four-sprite array
	/// activates sprites[2] alone. A rank of 0 or beyond the array length leaves all sprites
	/// hidden.
	/// </summary>
	void SetBadge( UISprite[] sprites, int targetElementType, int elementType, int rareRank )
	{
		if ( targetElementType != elementType )
		{
			for( int i=0; i<sprites.Length; ++i )
			{
				NGUITools.SetActive(sprites[i].gameObject, false);
			}

			return;
		}

		for( int i=0; i<sprites.Length; ++i )
		{
			DebugCommon.Trace(sprites[i].gameObject.name + " : " + ( rareRank == (i+1) ).ToString());
			NGUITools.SetActive(sprites[i].gameObject, rareRank == (i+1) );
		}

    }

    public override void BeforeExitScene(Action<bool> canClose, bool isBack)
    {
        // The common UI is hidden before validation. The dialog OK callbacks show it again when
        // the exit is refused.
        CommonUIMain.Instance.HideCommonUI();

        // 騎士団長名が未入力
        if (string.IsNullOrEmpty(m_userName.value) == true)
        {
            // 3Dと入力ポップアップのデプスが逆転するので、腐った手だがSDUnitが写っているCameraを無効化
            m_SDCamera.enabled = false;

            OkDialog.Open(this.gameObject, "プロフィール", "騎士団長名を入力してください。", () =>
                {
                    // The SD camera is turned back on only after the dialog is dismissed.
                    m_SDCamera.enabled = true;
                    CommonUIMain.Instance.ShowCommonUI(false, false, true);
                });
            // Refuses the scene change. The user stays on the screen until the name is filled in.
            canClose(false);
            return;
        }

        // 紹介文が未入力
        if (string.IsNullOrEmpty(m_userComment.value) == true)
        {
            // 3Dと入力ポップアップのデプスが逆転するので、腐った手だがSDUnitが写っているCameraを無効化
            m_SDCamera.enabled = false;

            OkDialog.Open(this.gameObject, "プロフィール", "紹介文を入力してください。", () =>
                {
                    m_SDCamera.enabled = true;
                    CommonUIMain.Instance.ShowCommonUI(false, false, true);
                });
            canClose(false);
            return;
        }

        // レスポンスを受けてステータスを更新する
        Server.Instance.UserUpdate(m_userName.value, m_userComment.value, _ => 
        {
            // canClose(true) runs only after the reloaded user status arrives. On error the scene
            // jumps to Home instead.
            CommonUIMain.Instance.ReloadUserStatus(user =>
            {
                canClose(true);
            });
        },
        ()=>
        {
            // エラーが発生したらHomeに戻る
            CommonUIMain.GotoNextScene("Home");
        });
    }

    public void OnChangeName()
    {
        // Selecting the input starts editing it.
        m_userName.isSelected = true;
    }

    public void OnChangeComment()
    {
        m_userComment.isSelected = true;
    }

	/// <summary>
	/// Clipboadへコピー
	/// </summary>
	public void OnCopyKnighgtsID()
	{
		// Copies the label text, which DrawProfile set from user.KnightsId.
		ClipboradHelper.clipBoard = m_knightsId.text;

		// 3Dと入力ポップアップのデプスが逆転するので、腐った手だがSDUnitが写っているCameraを無効化
		m_SDCamera.enabled = false;

		OkDialog.Open(this.gameObject, "プロフィール", "騎士団IDをコピーしました。", () =>
		{
			m_SDCamera.enabled = true;
		});
	}

    public void OnUserName()
    {
        // 外字チェック処理
		string str = m_userName.value;
		str = str.Replace("\n",null);			// 改行コード
		str = str.Replace(" ",null);			// 半角スペース
		str = str.Replace("　",null);			// 全角スペース
		// Line breaks, half-width spaces and full-width spaces are removed before FontKindCheck,
		// so "A B" reaches the check as "AB". The checked result replaces the field value.
		m_userName.value = m_FontKind.FontKindCheck(str);
    }

    public void OnUserCommentName()
    {
        // 外字チェック処理
		string str = m_userComment.value;
		str = str.Replace("\n",null);			// 改行コード
		str = str.Replace(" ",null);			// 半角スペース
		str = str.Replace("　",null);			// 全角スペース
		// Same cleanup and check as OnUserName, applied to the comment field.
		m_userComment.value = m_FontKind.FontKindCheck(str);
    }

}
