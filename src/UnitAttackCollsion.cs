/*
 * Applies an attack's damage to units touching this trigger. On each trigger-stay contact it does
 * nothing until the shared DamageInfo has a Unit and a skill, and it accepts only colliders on
 * objects named "MainData". It then filters those contacts by the skill's target type, using tags,
 * instance IDs or element, rebuilds the push vector and passes the DamageInfo to the target's
 * UnitMain.HitReceive. The push comes from the skill's parameters, unless HitMoveOn is set
 * (UnitHitInfo sets it), in which case PushType and Distance are used. An object whose instance ID
 * equals DamageInfo.ObjectID destroys itself after its first accepted hit.
 */
using UnityEngine;

/// <summary>
/// ユニット攻撃時に生成されるオブジェクトのコリジョンに必要なコンポーネント
/// このクラスはオブジェクトの当たり判定に属している
/// </summary>
public class UnitAttackCollsion : MonoBehaviour {
  // 名前で検索
  private string m_Str;   // タグ名
  /// <summary>
  /// Holds the tag that hostile-target skills must match; Awake sets it to "Untagged", and SetType
  /// replaces it with the opposing faction's tag.
  /// </summary>
  private string m_ComStr;  // コンパレ名
  
	// Use this for initialization
	void Awake () {
    // コンパレ名を作成
    m_ComStr = "Untagged";

    // 自分の身体が当たった時にぶつかってるかどうか調べる
    m_Str = string.Format("MainData");
	}

  // Use this for initialization
  void Start()
  {
    // Start clears the flag, so any HitMoveOn value written before Start runs is overwritten and
    // the skill-based push is used until it is set again.
    m_HitMoveOn = false;
  }

  /// <summary>
  /// Read only on the HitMoveOn path: PushType is compared with Skill.PUSH values and Distance is
  /// the push length.
  /// </summary>
  int m_PushType;
  float m_Distance;
  /// <summary>
  /// One DamageInfo per collider, reused for every hit; its PushVector is rewritten on each
  /// accepted contact before HitReceive receives it.
  /// </summary>
  private DamageInfo m_DamageInfo = new DamageInfo();


  public int PushType
  {
    set
    {
      this.m_PushType = value;
    }
  }
  
  public float Distance
  {
    set
    {
      this.m_Distance = value;
    }
  }

  /// <summary>
  /// Runs on every physics step while a collider overlaps, so one target can pass all checks on
  /// several consecutive steps.
  /// </summary>
  void OnTriggerStay( Collider other)
  {
    // 初期化前に呼ばれた場合は処理しないように
    if (m_DamageInfo.Unit == null)
    {
      // Unit and SkillData stay null until they are filled in (SetDamageSkill sets only the
      // skill), so contacts before that are ignored.
      return;
    }

    // 初期化前に呼ばれた場合は処理しないように
    if (m_DamageInfo.SkillData == null)
    {
      return;
    }

    // メインデータに当たらない場合は抜ける
    if ( !m_Str.Equals( other.name ) )
    {
      // After this name test, the checks run as follows. ALL, INDICATE, ANOTHER_INDICATE and
      // RANDOM targets must carry m_ComStr's tag, while party, self and TRAP targets must share
      // this object's tag; any other target value skips the tag test. ONLYONESELF and
      // EXCEPTONESELF then compare parent UnitMain instance IDs, and TRAP also requires the same
      // element.
      return;
    }

    // ターゲットがすべての時は
    if (m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.ALL ||
        m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.INDICATE ||
        m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.ANOTHER_INDICATE ||
        m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.RANDOM)
    {
      // 違う
      if (!(other.CompareTag(m_ComStr)))
      {
        // 違うタグだったら抜ける
        return;
      }

    } // それ以外の時は　自分と同じ勢力だけ
    else if (m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.PARTYEXCEPTONESELF ||
      m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.ONLYONESELF ||
      m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.EXCEPTONESELF ||
      m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.PARTY ||
      m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.TRAP)
    {
      // 違うタグだったら抜ける
      if (!(other.CompareTag(this.gameObject.tag)))
      {
        // 違うタグだったら抜ける
        return;
      }
    }

    // ターゲットが自分のみの時はインスタンスIDも一致しているかどうか
    if (m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.ONLYONESELF)
    {
      // 衝突相手のインスタンスIDが自分の物じゃない場合は抜ける
      if (other.GetComponentInParent<UnitMain>().GetInstanceID() != transform.GetComponentInParent<UnitMain>().GetInstanceID())
      {
        // 衝突相手のインスタンスIDが自分の物じゃない場合は抜ける
        return;
      }
    } // ターゲットが自分以外の時
    else if (m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.EXCEPTONESELF)
    {
      // 衝突相手のインスタンスIDが自分の物だった場合は抜ける
      if (other.GetComponentInParent<UnitMain>().GetInstanceID() == transform.GetComponentInParent<UnitMain>().GetInstanceID())
      {
        // 衝突相手のインスタンスIDが自分の物だった場合は抜ける
        return;
      }
    } // ターゲットが罠の時は属性が一緒か
    else if (m_DamageInfo.SkillData.Target == Status.BATTLE_SKILLTARGET_LIST.TRAP)
    {
      // 自分の属性以外だったら抜ける
      if (other.GetComponentInParent<UnitMain>().Unit.Attribute.Element != transform.GetComponentInParent<UnitMain>().Unit.Attribute.Element)
      {
        // 違う属性だったら抜ける
        return;
      }
    }

    // 移動処理がオンの時は押し出しの情報を作る
    if (m_HitMoveOn)
    {
      // 引数から移動処理を組み直す
      m_DamageInfo.PushVector = PushVecter(m_DamageInfo.Unit, m_PushType, m_Distance);
    }
    else
    {
      // 移動処理を組み直す
      m_DamageInfo.PushVector = PushVecter(m_DamageInfo.Unit, m_DamageInfo.SkillData);
    }

    // コライダーが当たった相手の処理を呼び出す
    other.transform.GetComponentInParent<UnitMain>().HitReceive( m_DamageInfo, false);
    
    // 身体の部分だったら
    if (gameObject.GetInstanceID() == m_DamageInfo.ObjectID)
    {
        // パーティクル削除
        if (null != gameObject.particleSystem)
        {
            // Removes particles already emitted so they go along with the object.
            gameObject.particleSystem.Clear();
        }

      // Only the object registered through SetInstanceID is destroyed; other attack colliders keep
      // hitting. Unity carries out Object.Destroy after the current update loop, not at this call.
      Object.Destroy(gameObject);
    }
  }

  /// <summary>
  /// プッシュ情報
  /// </summary>
  /// <param name="skillData"></param>
  private Vector3 PushVecter( Unit p, Skill sk)
  {
    // Every parameter slot is scanned, so if direction or distance appears more than once the last
    // slot wins, and a missing one stays 0.
    float pushCase = 0;
    float pushDistunce = 0;

    for (int i = 0; i < Skill.PARAM_MAX; i++)
    {
      // 押し出し方向が入っている
      if (sk.GetParamCase(i) == (int)Status.ADDITIONAL_EFFECT_LIST.PUSH_DIRUCT)
      {
        pushCase = sk.GetParam(i);
      }

      // 押し出し距離が入っている
      if (sk.GetParamCase(i) == (int)Status.ADDITIONAL_EFFECT_LIST.PUSH_DISTANCE)
      {
        pushDistunce = sk.GetParam(i);
      }
    }

    // 移動方向、量を作る
    Vector3 push = new Vector3();

    // 押し出す方向が前
    if (pushCase == (int)Status.PUSH_DECTION.FRONT)
    {
      // プレイヤーの向き
      if (p.NowStatus.Look == Status.LOOK.LEFT)
      {
        // Front is along the facing on the x axis: facing left with distance 3 gives (-3, 0, 0),
        // and BACK mirrors this. A Look other than LEFT or RIGHT leaves the zero vector.
        push.Set(-pushDistunce, 0, 0);
      }
      else if (p.NowStatus.Look == Status.LOOK.RIGHT)
      {
        push.Set(pushDistunce, 0, 0);
      }
    }
    else if (pushCase == (int)Status.PUSH_DECTION.BACK)  // 押し出し方向が後ろ
    {
      // プレイヤーの向き
      if (p.NowStatus.Look == Status.LOOK.LEFT)
      {
        push.Set(pushDistunce, 0, 0);
      }
      else if (p.NowStatus.Look == Status.LOOK.RIGHT)
      {
        push.Set(-pushDistunce, 0, 0);
      }
    }
    else if (pushCase == (int)Status.PUSH_DECTION.RIGHT)  // 押し出し方向が右
    {
      // Sideways pushes use the z axis, which the front and back cases never touch.
      push.Set(0, 0, pushDistunce);
    }
    else if (pushCase == (int)Status.PUSH_DECTION.LEFT)  // 押し出し方向が左
    {
      push.Set(0, 0, -pushDistunce);
    }
    else if (pushCase == (int)Status.PUSH_DECTION.TOP)  // 押し出し方向が上斜め
    {
      // プレイヤーの向き
      if (p.NowStatus.Look == Status.LOOK.LEFT)
      {
        // The upward push keeps a forward drift of one fifth of the distance: distance 5 facing
        // left gives (-1, 5, 0).
        push.Set(-pushDistunce * 0.2f, pushDistunce, 0);
      }
      else if (p.NowStatus.Look == Status.LOOK.RIGHT)
      {
        push.Set(pushDistunce * 0.2f, pushDistunce, 0);
      }
    }
    else if (pushCase == (int)Status.PUSH_DECTION.BOTTOM)  // 押し出し方向が下
    {
      push.Set(0, -pushDistunce, 0);
    }

    // A direction that matches none of the cases returns (0, 0, 0).
    return push;
  }

  /// <summary>
  /// Builds the push from PushType and Distance with the same axis rules as the skill-based
  /// overload: PUSH moves along the facing, PULL against it, UP and DOWN on z, TOP up with a fifth
  /// forward, BOTTOM straight down.
  /// </summary>
  private Vector3 PushVecter(Unit p, int dirct, float pow)
  {
    // 移動方向、量を作る
    Vector3 push = new Vector3();

    // 押し出す方向が前
    if (dirct == (int)Skill.PUSH.PUSH)
    {
      // プレイヤーの向き
      if (p.NowStatus.Look == Status.LOOK.LEFT)
      {
        push.Set(-pow, 0, 0);
      }
      else if (p.NowStatus.Look == Status.LOOK.RIGHT)
      {
        push.Set(pow, 0, 0);
      }
    }
    else if (dirct == (int)Skill.PUSH.PULL)
    {
      // プレイヤーの向き
      if (p.NowStatus.Look == Status.LOOK.LEFT)
      {
        push.Set(pow, 0, 0);
      }
      else if (p.NowStatus.Look == Status.LOOK.RIGHT)
      {
        push.Set(-pow, 0, 0);
      }
    }
    else if (dirct == (int)Skill.PUSH.UP)
    {
      // UP and DOWN map to +z and -z, not to y; y is used only by TOP and BOTTOM.
      push.Set(0, 0, pow);
    }
    else if (dirct == (int)Skill.PUSH.DOWN)
    {
      push.Set(0, 0, -pow);
    }
    else if (dirct == (int)Skill.PUSH.TOP)
    {
      // プレイヤーの向き
      if (p.NowStatus.Look == Status.LOOK.LEFT)
      {
        push.Set(-pow * 0.2f, pow, 0);
      }
      else if (p.NowStatus.Look == Status.LOOK.RIGHT)
      {
        push.Set(pow * 0.2f, pow, 0);
      }
    }
    else if (dirct == (int)Skill.PUSH.BOTTOM)
    {
      push.Set(0, -pow, 0);
    }

    // An unmatched dirct value gives a zero vector.
    return push;
  }

  /// <summary>
  /// プレイヤーの勢力をセット
  /// </summary>
  /// <param name="type">Type.</param>
  private void SetType(Status.TYPE type)
  {
    // プレイヤー主人公
    if (type == Status.TYPE.PLAYER)
    {
      // Players hit "Enemy", while enemies and gimmicks hit "CharacterUnit"; any other type keeps
      // the current tag.
      m_ComStr = "Enemy";
    }

    // 敵
    if (type == Status.TYPE.ENEMY)
    {
      m_ComStr = "CharacterUnit";
    }

    // ギミック
    if (type == Status.TYPE.GIMMICK)
    {
      m_ComStr = "CharacterUnit";
    }
  }

  /// <summary>
  /// ダメージ情報セット
  /// </summary>
  /// <param name="unit"></param>
  private void SetDamageInfo(UnitMain unit)
  {
    // パラメータなどを取得する
    m_DamageInfo.Unit = unit.Unit;

    // モデル本体
    m_DamageInfo.Object = unit.gameObject.transform.FindChild("MainData").gameObject;

    // 生成時選択スキル
    m_DamageInfo.SkillData = unit.Unit.NowStatus.NowSkill;

    // 衝突判定のインスタンスID
    m_DamageInfo.CollsionID = this.GetInstanceID();

    // SE情報
    m_DamageInfo.UnitSe = unit.UnitSe;
  }

  /// <summary>
  /// 生成時のスキルデータを任意に変更
  /// 再生成する物などに有効
  /// </summary>
  /// <param name="sk"></param>
  public void SetDamageSkill(Skill sk)
  {
    // The new skill decides the target rules and push parameters for the next contact; Unit is
    // left as it was.
    m_DamageInfo.SkillData = sk;
  }

  /// <summary>
  /// 無効のインスタンスIDをセット
  /// </summary>
  private void SetInstanceID(int id)
  {
    // This ID is compared with gameObject.GetInstanceID() in OnTriggerStay; passing this object's
    // own ID makes it destroy itself after its first accepted hit.
    m_DamageInfo.ObjectID = id;
  }

  /// <summary>
  /// Chooses which PushVecter overload OnTriggerStay uses.
  /// </summary>
  bool m_HitMoveOn;

  public bool HitMoveOn
  {
    get
    {
      return m_HitMoveOn;
    }
    set
    {
      m_HitMoveOn = value;
    }
  }
}
