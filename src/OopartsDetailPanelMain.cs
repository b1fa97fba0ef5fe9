/*
 * Shows an item's icon, name, effects and description, and equips it on request. Setting Item
 * fills every label immediately. OnEquip writes the item's Id into the equipment object given
 * through CurrentEquipment, sends it to the server, then leaves the panel and calls OnEquipFunc.
 * OnDisable calls OnClose whenever the panel closes.
 */
using System;
using UnityEngine;
using Belrador.System;
using Belrador.System.API.Common;

[DefaultInactive]
public class OopartsDetailPanelMain : BelradorBehaviour
{
  [SerializeField, AssertNotNull] UITexture m_oopartsImage;
  [SerializeField, AssertNotNull] UILabel m_name;
  [SerializeField, AssertNotNull] UILabel m_effect;
  [SerializeField, AssertNotNull] UILabel m_Sipporteffect;
  [SerializeField, AssertNotNull] UILabel m_description;
  
  private Item m_ooparts;
  private PrincessEquipment m_currentEquipment;
  private Action m_onEquipFunc;
  private Action m_onClose;

  public Item Item
  {
    get { return m_ooparts; }
    
    set {
      m_ooparts = value;
      m_oopartsImage.mainTexture = m_ooparts.MstItem.IconTexture;
      m_name.text = m_ooparts.MstItem.Name;
      m_effect.text = m_ooparts.MstSkill.Description;
      m_description.text = m_ooparts.MstItem.Description;
      // Without a second skill code the support effect shows "なし"; otherwise it shows the second
      // skill's description.
      if (m_ooparts.MstSkillCode2 == null) {
        m_Sipporteffect.text = "なし";
      } else {
        m_Sipporteffect.text = m_ooparts.MstSkill2.Description;
      }
    }
  }

  public PrincessEquipment CurrentEquipment
  {
    set { m_currentEquipment = value; }
  }

  public Action OnEquipFunc
  {
    set { m_onEquipFunc = value; }
  }

  public Action OnClose
  {
    set { m_onClose = value; }
  }

  void OnDisable()
  {
    if (m_onClose != null) {
      m_onClose();
    }
  }
  
  public void OnEquip()
  {
    // CurrentEquipment must be set before equipping; the equipment object is changed in place
    // before it is sent.
    m_currentEquipment.Oparts = m_ooparts.Id;
    Server.Instance.PrincessesEquip(m_currentEquipment, (res) => {
        CommonUIMain.Instance.ExecuteBack();
        if (m_onEquipFunc != null) {
          m_onEquipFunc();
        }
      });
  }
}
