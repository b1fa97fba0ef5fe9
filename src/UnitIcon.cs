using UnityEngine;

/// <summary>
/// Icon for a unit. Holding it opens the character detail view with the lock, button and
/// evolution displays that the icon's flags allow.
/// </summary>
public class UnitIcon : IconBase {

	static UnityEngine.Object m_Prefab = null;

	/// <summary>
	/// Turned off while the detail view is shown and back on when it closes; may be null.
	/// </summary>
	Camera m_DetailDispOff;

	/// <summary>
	/// Builds one icon per unit, in the same order as the given array. The prefab is loaded once
	/// and then reused. The instances are returned without a parent.
	/// </summary>
	public static GameObject[] CreateInstance( Unit[] units, Camera offcamera, GameObject OriginObj, DISP_TYPE type = DISP_TYPE.LV ) {

		GameObject[] instance = new GameObject[units.Length];
		for( var i = 0; i < units.Length; i++ ) {
			instance[i] = CreateInstance( units[i], offcamera, OriginObj, type );
		}
		return instance;
	}

	public static GameObject CreateInstance( Unit unit, Camera offcamera, GameObject OriginObj, DISP_TYPE type = DISP_TYPE.LV ) {

		if( null == m_Prefab ){
			m_Prefab = Resources.Load("UI/Common/UnitIcon/UnitIcon");
		}

		GameObject instance = Instantiate( m_Prefab ) as GameObject;
		UnitIcon icon = instance.GetComponent<UnitIcon>();
		icon.IconSource = unit;
		icon.OriginObj = OriginObj;
		icon.DispType = type;
		icon.m_DetailDispOff = offcamera;
		return instance;
	}

	/// <summary>
	/// 表示している団員
	/// </summary>
	public Unit UnitData {
		get {
			return IconSource as Unit;
		}
	}

	protected override void ShowDetail() {
		Debug.Log ("*** Show Detail");
		if( null != m_DetailDispOff ){
			m_DetailDispOff.enabled = false;
		}
		CommonUIMain.ShowCharacterDetail( gameObject, UnitData, LockButtonDisp, ButtonDisp, EvolutionDisp, () => {
			if( null != m_DetailDispOff ){
				m_DetailDispOff.enabled = true;
			}
		});
	}
}
