/*
 * Lets a unit in the TRAP good state act as cover for units with the same tag. While this trigger
 * touches another unit's "MainData" collider with the same tag, and its own unit has the TRAP good
 * state but not the TRAP bad state, it stores its unit's GameObject as that unit's CoverObject.
 * Leaving the trigger clears that field. LateUpdate, on the covered side, drops a CoverObject
 * whose unit no longer meets those two state conditions.
 */
using UnityEngine;

/// <summary>
/// ユニット攻撃時に生成されるオブジェクトのコリジョンに必要なコンポーネント
/// </summary>
public class UnitGimmickSeachCollsion : MonoBehaviour {
  // 名前で検索
  private string m_Str;   // タグ名
  private string m_ComStr;  // コンパレ名
  UnitMain m_UnitMain;
  
	// Use this for initialization
	void Start () {
    // ユニット本体だけが当たった時にぶつかってるかどうか調べる
    m_Str = string.Format("MainData");

    // コンパレ名を作成
    m_ComStr = "Untagged";

    m_UnitMain = GetComponentInParent<UnitMain>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
    if (null != m_UnitMain.CoverObject)
    {
      UnitMain o = m_UnitMain.CoverObject.GetComponent<UnitMain>();

      // Repeats the two state checks from OnTriggerStay, so cover ends as soon as the covering
      // unit leaves the usable trap state, even while the two still overlap.
      if(!o.Unit.NowStatus.GetGoodState(Status.BATTLE_GOOD_LIST.TRAP) ||
        o.Unit.NowStatus.GetBadState(Status.BATTLE_BAD_LIST.TRAP))
      {
        m_UnitMain.CoverObject = null;
      }
    }
	}

  void OnTriggerStay( Collider other)
  {
    // メインデータに当たらない場合は抜ける
    if ( !m_Str.Equals( other.name ) )
    {
      return;
    }
    
    // タグで比較して同じではない場合は抜ける
    if ( !gameObject.CompareTag( other.tag ) )
    {
      return;
    }

    if (null == m_UnitMain.Unit)
    {
      return;
    }

    // 罠が無効な状態
    if (m_UnitMain.Unit.NowStatus.GetBadState(Status.BATTLE_BAD_LIST.TRAP))
    {
      return;
    }

    // 罠状態でない
    if (!m_UnitMain.Unit.NowStatus.GetGoodState(Status.BATTLE_GOOD_LIST.TRAP))
    {
      return;
    }

    // The other collider must carry a UnitMotion whose UnitMain has a Unit; the unit's own
    // collider is then skipped, so a trap never becomes its own cover.
    UnitMotion um = other.GetComponent<UnitMotion>();

    if (null == um)
    {
      return;
    }

    if (null == um.UnitMain)
    {
      return;
    }

    if (um.UnitMain.Unit == null)
    {
      return;
    }

    // 自分自身ではないとき
    if( m_UnitMain.gameObject.GetInstanceID() != um.UnitMain.gameObject.GetInstanceID() )
    {
      // このオブジェクトを入れる
      um.UnitMain.CoverObject = m_UnitMain.gameObject;
    }
  }

  /// <summary>
  /// Clears the leaving unit's CoverObject whatever object set it and without the trap-state
  /// checks, so leaving any matching trigger ends cover.
  /// </summary>
  void OnTriggerExit( Collider other)
  {
    // タグで比較して同じではない場合は抜ける
    if ( !gameObject.CompareTag( other.tag ) )
    {
      return;
    }

    // メインデータに当たらない場合は抜ける
    if ( !m_Str.Equals( other.name ) )
    {
      return;
    }

    if (null == m_UnitMain.Unit)
    {
      return;
    }

    UnitMotion um = other.GetComponent<UnitMotion>();

    if (null == um)
    {
      return;
    }

    if (null == um.UnitMain)
    {
      return;
    }

    if (um.UnitMain.Unit == null)
    {
      return;
    }

    // 隠れ先を外す
    um.UnitMain.CoverObject = null;
  }

  public void SetType(Status.TYPE type)
  {
    // プレイヤー主人公
    if (type == Status.TYPE.PLAYER)
    {
      this.m_ComStr = "CharacterUnit";
    }

    // 敵
    if (type == Status.TYPE.ENEMY)
    {
      this.m_ComStr = "Enemy";
    }

    // ギミック
    if (type == Status.TYPE.GIMMICK)
    {
      this.m_ComStr = "Enemy";
    }
  }
}
