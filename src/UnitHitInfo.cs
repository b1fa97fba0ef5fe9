using UnityEngine;

public class UnitHitInfo : MonoBehaviour {

  [SerializeField]
  private UnitAttackCollsion m_Attackcollsion;

  public PUSH_LIST m_PushList; // 移動方向
  public float m_Distance; // 吹っ飛ばし距離

  public bool m_HitMoveStart;
 
  // Update is called once per frame
  void Update () {
    // Values are copied only on the first frame of a move window; changing the distance or
    // direction mid-window has no effect until the flag drops.
    if (m_HitMoveStart)
    {
      if (m_Attackcollsion.HitMoveOn)
      {
        return;
      }

      m_Attackcollsion.HitMoveOn = true;
      m_Attackcollsion.Distance = m_Distance;
      // Cast to int because UnitAttackCollsion compares against Skill.PUSH, so both enums must
      // keep matching values.
      m_Attackcollsion.PushType = (int)m_PushList;
    }
    else
    {
      // While the flag is false, every hit uses the skill's own push parameters.
      m_Attackcollsion.HitMoveOn = false;
    }
  }



  public enum PUSH_LIST  // 押し出し方向
  {
    None,  // 無し
    Push,   // 押し出し
    Pull,  // 引っ張り
    Up,   // 上
    Down,   // 下
    Top,   // 右上
    Bottom,    // 左下
  }
  
}
