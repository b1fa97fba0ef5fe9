/*
 * Runs the element-piece panel for one base weapon, which it reads from m_WeaponPiece.BaseWeapon.
 * StateInitialize asks the server for the owned fire, water and thunder piece counts, shows them,
 * and draws the weapon icon and stats. The three Set...Piece methods record how many pieces of
 * each element to use and refresh the exp and gold preview. OnFixPress opens a yes/no dialog. Its
 * yes branch sends the request, plays the result screen, then reloads the user status and resets
 * the choice. ReturnBaseSelect blanks the panel.
 */
using UnityEngine;
using System;
using Belrador.System.API;
using Belrador.System.API.Common;

public class WeaponPieceSelect : MonoBehaviour
{
    [SerializeField]
    WeaponPiece m_WeaponPiece;

    [SerializeField]
    GameObject m_WeaponFlame;
    [SerializeField]
    UILabel m_BaseLv;
    [SerializeField]
    UILabel m_BaseAttack;
    [SerializeField]
    UILabel m_BaseNextLv;
    [SerializeField]
    UILabel m_BaseRebirthLv;
    [SerializeField]
    UISprite m_ExpBar;

    [SerializeField]
    UILabel m_ExpLabel;
    [SerializeField]
    UILabel m_GoldLabel;

    [SerializeField]
    UILabel m_PieceFire;
    [SerializeField]
    UILabel m_PieceWater;
    [SerializeField]
    UILabel m_PieceThunder;

    [SerializeField]
    PieceBarMove m_PieceFireBar;
    [SerializeField]
    PieceBarMove m_PieceWaterBar;
    [SerializeField]
    PieceBarMove m_PieceThunderBar;

	[SerializeField]
	GameObject m_Button; 
	[SerializeField]
	GameObject m_GrayButton;

    /// <summary>
    /// Owned piece counts indexed by element. Slot 1 holds fire, slot 2 water and slot 3 thunder,
    /// and the other slots stay 0, so GetPieceNumber returns 0 for them.
    /// </summary>
    int[] m_PieceType = new int[6];
    /// <summary>
    /// Pieces of each element chosen for the next enhancement. These three values feed both the
    /// preview in SetExpToGold and the request in OnDialogYesButton, and are set back to 0 after a
    /// successful enhancement.
    /// </summary>
    int m_FirePiece = 0;
    int m_WaterPiece = 0;
    int m_ThunderPiece = 0;


    Action m_state;
    /// <summary>
    /// Icon instance for the current base weapon; it is destroyed and replaced by
    /// DispSelectWeaponIcon and destroyed by ReturnBaseSelect.
    /// </summary>
    GameObject m_BaseIconObj;

    public WeaponPieceSelect()
    {
    }

    /// <summary>
    /// Each setter stores one element's count and recalculates the preview at once, so the labels
    /// and button always match the last values set.
    /// </summary>
    public void SetFirePiece(int num)
    {
        m_FirePiece = num;

        SetExpToGold();
    }
    public void SetWaterPiece(int num)
    {

        m_WaterPiece = num;

        SetExpToGold();

    }
    public void SetThunderPiece(int num)
    {

        m_ThunderPiece = num;

        SetExpToGold();

    }

    public int GetPieceNumber(int type)
    {
        return m_PieceType[type];
    }

    /// <summary>
    /// Builds the preview from the base weapon and the three chosen counts, then writes the exp
    /// gained and the gold cost. The live button is shown only when the weapon is below its max
    /// level and at least one piece is chosen; otherwise the gray button is shown. Exactly one of
    /// the two buttons stays active.
    /// </summary>
    private void SetExpToGold()
    {

        var target = new EnhanceWithElementCalc(m_WeaponPiece.BaseWeapon, new ElementPieces()
        {
            fire = m_FirePiece,
            water = m_WaterPiece,
            thunder = m_ThunderPiece
        });

        m_ExpLabel.text = target.GivenExp.ToString();
        m_GoldLabel.text = target.SpendGold.ToString();

        // The labels are filled before these checks, so a maxed weapon or an empty choice still
        // shows its calculated figures.
        if (m_WeaponPiece.BaseWeapon.Level >= m_WeaponPiece.BaseWeapon.MaxLevel)
        {
			m_GrayButton.SetActive(true);
			m_Button.SetActive(false);
            return;
        }

        if (m_FirePiece == 0 && m_WaterPiece == 0 && m_ThunderPiece == 0)
        {
			m_GrayButton.SetActive(true);
			m_Button.SetActive(false);
            return;

        }

		m_GrayButton.SetActive(false);
		m_Button.SetActive(true);
    }

    /// <summary>
    /// Zeroes the preview and grays the button before the request. On success the counts go into
    /// m_PieceType, the labels and each PieceBarMove, the icon is redrawn, and the optional
    /// callback runs. On failure the scene returns to Home.
    /// </summary>
    public void StateInitialize(Action callback = null)
    {

        m_ExpBar.fillAmount = 0.0f;
        m_ExpLabel.text = "0";
        m_GoldLabel.text = "0";


		m_GrayButton.SetActive(true);
		m_Button.SetActive(false);


        Server.Instance.ItemsElementPieces(

            (res) =>
            {
                m_PieceType[1] = res.Data.FireNum;
                m_PieceType[2] = res.Data.WaterNum;
                m_PieceType[3] = res.Data.ThunderNum;

                m_PieceFire.text = m_PieceType[1].ToString();
                m_PieceWater.text = m_PieceType[2].ToString();
                m_PieceThunder.text = m_PieceType[3].ToString();
                m_PieceFireBar.SetPieceType(m_PieceType[1]);
                m_PieceWaterBar.SetPieceType(m_PieceType[2]);
                m_PieceThunderBar.SetPieceType(m_PieceType[3]);

                DispSelectWeaponIcon();

                if (callback != null)
                {
                    callback();
                    callback = null;
                }
            },
            () =>
            {
                CommonUIMain.GotoNextScene("Home", false, null);
            });
    }
    /// <summary>
    /// Basetune inittialize.
    /// </summary>
    public void ReturnBaseSelect()
    {

        // Blanks every stat and preview label, removes the icon and resets the three bars; this
        // method does not touch the chosen counts.
        m_BaseLv.text = string.Format("0/0");
        m_BaseAttack.text = "0";
        m_BaseNextLv.text = "0";
        m_BaseRebirthLv.text = "0";


        m_ExpBar.fillAmount = 0.0f;
        m_ExpLabel.text = "0";
        m_GoldLabel.text = "0";


        Destroy(m_BaseIconObj);

        m_PieceFireBar.ResetBar();
        m_PieceWaterBar.ResetBar();
        m_PieceThunderBar.ResetBar();
    }

    /// <summary>
    /// Replaces the icon under m_WeaponFlame and fills the level, attack and rebirth labels. Below
    /// max level, the remaining exp is NextTotalExp minus CurrentExp, each cast to int first: 500
    /// and 320 give 180. At max level the remaining exp and the bar both show 0.
    /// </summary>
    private void DispSelectWeaponIcon()
    {

        Destroy(m_BaseIconObj);
        GameObject inst_select_icon = ItemIcon.CreateInstance(m_WeaponPiece.BaseWeapon, this.gameObject, IconBase.DISP_TYPE.LV);

        inst_select_icon.transform.parent = m_WeaponFlame.transform;
        inst_select_icon.transform.localPosition = new Vector3(-144f, 15.0f, 0.0f);
        inst_select_icon.transform.localScale = Vector3.one;
        m_BaseIconObj = inst_select_icon;

        m_BaseLv.text = string.Format("{0}/{1}", m_WeaponPiece.BaseWeapon.Level, m_WeaponPiece.BaseWeapon.MaxLevel);
        m_BaseAttack.text = m_WeaponPiece.BaseWeapon.Attack.ToString();
        m_BaseRebirthLv.text = m_WeaponPiece.BaseWeapon.RebirthLevel.ToString();

        if (m_WeaponPiece.BaseWeapon.Level >= m_WeaponPiece.BaseWeapon.MaxLevel)
        {
            m_BaseNextLv.text = "0";
            m_ExpBar.fillAmount = 0;
        }
        else
        {
            int next_lv_num = (int)m_WeaponPiece.BaseWeapon.GetLevelCalc().NextTotalExp - (int)m_WeaponPiece.BaseWeapon.GetLevelCalc().CurrentExp;
            m_BaseNextLv.text = next_lv_num.ToString();
            m_ExpBar.fillAmount = m_WeaponPiece.BaseWeapon.GetLevelCalc().ExpRatio;
        }

    }


    #region Event
    /// <summary>
    /// On success it hides the panel and instantiates the result prefab from Resources. When that
    /// screen finishes, it reloads the user status, stores the weapon returned by the server as the
    /// new base, redraws the panel and clears the choice. On failure only the common UI is shown
    /// again.
    /// </summary>
    void OnDialogYesButton()
    {

        var data = new ElementPieces()
        {
            fire = m_FirePiece,
            water = m_WaterPiece,
            thunder = m_ThunderPiece
        };
        Server.Instance.WeaponsEnhanceWithElements(m_WeaponPiece.BaseWeapon.ID, data,

            res =>

            {
                Debug.Log(res);

                UnityEngine.Object obj = Resources.Load("UI/Party/WeaponStrangePowerUp");
                GameObject result = Instantiate(obj) as GameObject;
                m_WeaponPiece.gameObject.SetActive(false);
                result.GetComponent<WeaponStrangePowerUp>().SetData(m_WeaponPiece.BaseWeapon, res, () =>
                {

                    CommonUIMain.Instance.ReloadUserStatus(user =>
                    {

                        m_WeaponPiece.gameObject.SetActive(true);
                        m_WeaponPiece.BaseWeapon = res.Data.Weapon.ToWeapon();

                        DispSelectWeaponIcon();

                        m_PieceFireBar.ResetBar();
                        m_PieceWaterBar.ResetBar();
                        m_PieceThunderBar.ResetBar();

                        // Owned counts are rebuilt from the current text of the three count
                        // labels; int.Parse throws if a label is not a plain integer.
                        m_PieceType[1] = int.Parse(m_PieceFire.text);
                        m_PieceType[2] = int.Parse(m_PieceWater.text);
                        m_PieceType[3] = int.Parse(m_PieceThunder.text);

                        m_PieceFireBar.SetPieceType(m_PieceType[1]);
                        m_PieceWaterBar.SetPieceType(m_PieceType[2]);
                        m_PieceThunderBar.SetPieceType(m_PieceType[3]);

                        m_ExpLabel.text = "0";
                        m_GoldLabel.text = "0";


                        m_FirePiece = 0;
                        m_WaterPiece = 0;
                        m_ThunderPiece = 0;
						m_GrayButton.SetActive(true);
						m_Button.SetActive(false);


                        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

                    }, false, false);
                });
            },
            () =>
            {
                CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
            }
            );
    }
    void OnDialogNoButton()
    {
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    }
    #endregion

    #region Event
    void OnIconPressRelease()
    {
    }

    /// <summary>
    /// The common UI is hidden while the dialog is open; each dialog branch shows it again, the yes
    /// branch only after the server replies.
    /// </summary>
    public void OnFixPress()
    {

        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        CommonUIMain.Instance.HideCommonUI(true, true, true, true);

        YesNoDialog.Open(gameObject, "確認", string.Format("かけらを使って\n{0}を\n強化します。", m_WeaponPiece.BaseWeapon.Name)
            , () =>
        {
            OnDialogYesButton();
        }, () =>
        {
            OnDialogNoButton();
        });
    }
    #endregion

}
