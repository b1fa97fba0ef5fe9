/*
 * Shows a copy of a weapon icon beside that weapon's level over max level, rebirth level and
 * attack. Each SetData call destroys the previous copy first.
 */
using UnityEngine;

public class WeaponSelectWindow : MonoBehaviour
{
	[SerializeField] private UILabel	m_EquipLv;
	[SerializeField] private UILabel	m_EquipAttack;
	[SerializeField] private UILabel	m_EquipRebirthLv;

	[SerializeField] private GameObject m_EquipIconObj;
	private GameObject m_InsEquipObj;


	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		m_InsEquipObj = null;
	}

	public void SetData(GameObject obj)
	{
		if(null != m_InsEquipObj) {
			Destroy(m_InsEquipObj);
		}

		m_InsEquipObj = Instantiate(obj) as GameObject;
		m_InsEquipObj.transform.parent = m_EquipIconObj.transform;
		m_InsEquipObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_InsEquipObj.transform.localScale = Vector3.one;

		var weapon = obj.GetComponent<ItemIcon>().WeaponData;
		m_EquipLv.text     = string.Format("{0}/{1}",weapon.Level, weapon.MaxLevel);
		m_EquipRebirthLv.text = string.Format("{0}", weapon.RebirthLevel);
		m_EquipAttack.text = string.Format("{0}",weapon.Attack);

		//触れないように
		ItemIcon icon = m_InsEquipObj.GetComponent<ItemIcon>();
		// Only the copy is made untouchable. The source icon passed in keeps working.
		icon.DisableTouch = true;

		// Hides the copied child named Equipicon(Clone) if the source icon had one. A missing
		// child is skipped.
		var child = m_InsEquipObj.transform.FindChild("Equipicon(Clone)");
		if(null != child) {
			child.gameObject.SetActive(false);
		}
	}
}
