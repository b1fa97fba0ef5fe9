/*
 * Picks one lock-on target each frame from the units touching this trigger. OnTriggerStay collects
 * each overlapping "MainData" collider whose tag equals m_ComStr, whose UnitMotion leads to a Unit
 * and which is not in the TRAP bad state, and it files gimmicks in their own list. LateUpdate then
 * sets SeachObj to the parent unit's hate target if that target is in the normal list. Otherwise
 * it uses an object requested through SetSeachObject, or failing that a random entry from the
 * normal list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニット攻撃時に生成されるオブジェクトのコリジョンに必要なコンポーネント
/// </summary>
public class UnitAttackSeachCollsion : MonoBehaviour {
  // 名前で検索
  private string m_Str;   // タグ名
  /// <summary>
  /// Start sets this to "Untagged", and SetType replaces it with the opposing faction's tag.
  /// </summary>
  private string m_ComStr;  // コンパレ名
  GameObject m_SeachObj;  // ロックオン対象

  List<GameObject> m_ListObj = new List<GameObject>();
  List<GameObject> m_GimmickListObj = new List<GameObject>();
  UnitMain m_UnitMain;
  GameObject m_UnitSeachObj;

  /// <summary>
  /// 掴んだ相手
  /// </summary>
  /// <value>The seach object.</value>
  public GameObject SeachObj
  {
    get
    {
      return this.m_SeachObj;
    }
    set
    {
      this.m_SeachObj = value;
    }
  }

	// Use this for initialization
	void Start () {
    // ユニット本体だけが当たった時にぶつかってるかどうか調べる
    m_Str = string.Format("MainData");

    // コンパレ名を作成
    m_ComStr = "Untagged";

    m_SeachObj = null;

    m_UnitMain = GetComponentInParent<UnitMain>();

    m_UnitSeachObj = null;
	}
	
  // Emptied before each physics step, in which OnTriggerStay refills the lists.
  void FixedUpdate ()
  {
    m_ListObj.Clear();
    m_GimmickListObj.Clear();
  }

	// Update is called once per frame
	void LateUpdate () {
    // SeachObj is recomputed from scratch every frame, so an outside write to it lasts only until
    // the next LateUpdate.
    m_SeachObj = null;

    // ヘイト向けるオブジェクト
    if (null != m_UnitMain.HateTegetObject)
    {
      // リストに1つも無かったとき
      if (m_ListObj.Count == 0)
      {
        m_SeachObj = null;
      }
      else
      {
        // 特定のオブジェクトを検索
        m_SeachObj = m_ListObj.Find((o) => o.GetInstanceID() == m_UnitMain.HateTegetObject.GetInstanceID());
      }
    }
    else
    {
      if (m_UnitMain.Unit == null)
      {
        return;
      }

      // With no request pending, this test fails only when m_ListObj has entries, so the random
      // branch below never indexes an empty list.
      if (m_ListObj.Count == 0 && (null == m_UnitSeachObj || m_GimmickListObj.Count == 0))
      {
        m_SeachObj = null;
      }
      else if (null != m_UnitSeachObj)
      {
        // 特定のオブジェクトを検索
        m_SeachObj = m_ListObj.Find((o) => o.GetInstanceID() == m_UnitSeachObj.GetInstanceID());

        if (null == m_SeachObj)
        {
          // A requested object may be a gimmick, so that list is searched second; a request found
          // in neither list leaves SeachObj null.
          m_SeachObj = m_GimmickListObj.Find((o) => o.GetInstanceID() == m_UnitSeachObj.GetInstanceID());
        }

        // The request is used up after one frame, whether or not it was found.
        m_UnitSeachObj = null;
      }
      else if (null == m_SeachObj)
      {
        //  ターゲットが絞られていない場合は対象リストからランダム
        int r1 = Random.Range(0, m_ListObj.Count);

        // Random.Range with integers excludes the upper bound, so three entries give index 0, 1 or
        // 2.
        m_SeachObj = m_ListObj[r1];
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
    if ( !other.CompareTag(m_ComStr) )
    {
      // ロックオンすると行動しなくなるため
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

    // 罠状態のキャラは除外
    if (um.UnitMain.Unit.NowStatus.GetBadState(Status.BATTLE_BAD_LIST.TRAP))
    {
      return;
    }

    // Gimmicks are picked only when SetSeachObject requests them, because the hate and random
    // branches read only m_ListObj.
    if (um.UnitMain.Unit.NowStatus.Type == Status.TYPE.GIMMICK)
    {
      m_GimmickListObj.Add(other.gameObject);
    }
    else
    {
      // リストに入れる
      m_ListObj.Add(other.gameObject);
    }
  }

  public void SetType(Status.TYPE type)
  {
    // プレイヤー主人公
    if (type == Status.TYPE.PLAYER)
    {
      this.m_ComStr = "Enemy";
    }

    // 敵
    if (type == Status.TYPE.ENEMY)
    {
      this.m_ComStr = "CharacterUnit";
    }

    // ギミック
    if (type == Status.TYPE.GIMMICK)
    {
      this.m_ComStr = "CharacterUnit";
    }
  }

  /// <summary>
  /// Reports membership in the lists built in the last physics step.
  /// </summary>
  public bool CheckSeachObject(GameObject obj)
  {
    // Both lists are checked, so a gimmick in range also counts.
    foreach (GameObject o in m_ListObj)
    {
      if (obj.GetInstanceID() == o.GetInstanceID())
      {
        return true;
      }
    }

    foreach (GameObject o in m_GimmickListObj)
    {
      if (obj.GetInstanceID() == o.GetInstanceID())
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// 戻す対象
  /// </summary>
  /// <param name="obj"></param>
  public void SetSeachObject(GameObject obj)
  {
    m_UnitSeachObj = obj;
  }
}
