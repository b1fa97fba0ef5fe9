/*
 * Turns an effect to match its unit's facing whenever it is enabled. Each axis flagged by m_X, m_Y
 * or m_Z is set to its configured angle, negated when the unit looks right and positive otherwise,
 * and unflagged axes keep their current value.
 */
using UnityEngine;

public class UnitInvertEffects : MonoBehaviour {
  [SerializeField]
  bool m_X;
  [SerializeField]
  bool m_Y = true;
  [SerializeField]
  bool m_Z;

  [SerializeField]
  float m_RotateX;
  [SerializeField]
  float m_RotateY = 90.0f;
  [SerializeField]
  float m_RotateZ;

  UnitMain m_UnitMain;

  	// Use this for initialization
	void Awake () {
    m_UnitMain = transform.GetComponentInParent<UnitMain>();

	}

  // 有効になる度にユニットの向きに合わせて回転させる
  void OnEnable () {
    // No rotation is applied while the unit has no Unit. With the defaults (Y only, 90), y becomes
    // -90 facing right and 90 otherwise.
    if (m_UnitMain.Unit == null)
    {
      return;
    }

    // 現在の回転情報
    Vector3 r = gameObject.transform.eulerAngles;

    // プレイヤーの向きが右
    if (m_UnitMain.Unit.NowStatus.Look == Status.LOOK.RIGHT)
    {
      // 回転ONだったら
      if (m_X)
      {
        // 回転を負に
        r.x = -m_RotateX;
      }

      if (m_Y)
      {
        r.y = -m_RotateY;
      }

      if (m_Z)
      {
        r.z = -m_RotateZ;
      }
    }
    else
    {
      // 回転ONだったら
      if (m_X)
      { 
        // 回転を正に
        r.x = m_RotateX;
      }

      if (m_Y)
      {
        r.y = m_RotateY;
      }

      if (m_Z)
      {
        r.z = m_RotateZ;
      }
    }

    // 回転を反映
    gameObject.transform.eulerAngles = r;
	}
}
