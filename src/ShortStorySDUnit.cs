using UnityEngine;

/// <summary>
/// 団員の小さな姿（SD）を置く場所。CreateInstance で団員の UI キャラクターをこの下に作る。
/// </summary>
public class ShortStorySDUnit : MonoBehaviour
{
	private Unit m_unit;

	/// <summary>
	/// 団員の姿をこの下に作る。A figure already here is replaced.
	/// </summary>
	public void CreateInstance(Unit unit)
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Transform child = transform.GetChild(i);
			// Detached first, so it leaves this transform at once although Destroy takes effect
			// only at the end of the frame.
			child.parent = null;
			Destroy(child.gameObject);
		}

		m_unit = unit;
		if (m_unit == null)
		{
			return;
		}

		// The lookup must find the unit code. Otherwise the chained call throws.
		GameObject prefab = MstUnit.FindByCode(m_unit.Code).GetUICharacterPrefab();
		GameObject character = Instantiate(prefab) as GameObject;
		Transform rt = character.transform;
		rt.parent = transform;
		rt.localScale = Vector3.one;
		rt.localPosition = Vector3.zero;

		// 平常時の武器（中断から戻した団員は、武器がなくてもコードのない武器を持つ）
		UICharacterMain characterMain = character.GetComponent<UICharacterMain>();
		if (m_unit.Weapon != null && m_unit.Weapon.Code != null)
		{
			characterMain.ChangeWeapon(m_unit.Weapon.Code);
		}
	}
}
