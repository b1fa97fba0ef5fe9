/*
 * Spawns and moves projectile copies set up by a sibling AttachLongRange component. Update watches
 * m_Start for a false-to-true change, with m_BufStart holding the previous value, and calls
 * CreateInstance once per change. It then calls InstanceMove on every unpaused frame. Parallel
 * arrays indexed by slot hold each copy's object, velocity, remaining lifetime and movement type,
 * and for arcs also the remaining half-distance and start height. CreateInstance fills free slots
 * up to m_Number copies per volley. InstanceMove advances each copy and destroys it on timeout, on
 * falling below y 0, or on leaving the view vertically.
 */
using UnityEngine;

public class LongRangeAttack : MonoBehaviour
{
    /// <summary>
    /// 生成したオブジェクト
    /// </summary>
    private GameObject[] m_InstanceObject;
    /// <summary>
    /// 方向ベクトル
    /// </summary>
    private Vector3[] m_InstanceVector;
    /// <summary>
    /// 消滅までの時間
    /// </summary>
    private float[] m_InstanceTime;
    /// <summary>
    /// 移動の種類
    /// </summary>
    private AttachLongRange.LONGRANGE_TYPE[] m_InstanceType;
    /// <summary>
    /// 遠距離山なり移動用の変数
    /// </summary>
    private float[] m_InstanceMoveX;
    /// <summary>
    /// Start height of each arcing copy; InstanceMove sets the y position from it on every step
    /// instead of adding to the current y.
    /// </summary>
    private float[] m_InstanceMoveY;

    private BattleMain m_BattleMain;
    private UnitMain m_UnitMain;

    private AttachLongRange m_AttachLongRnage;
    /// <summary>
    /// Value of m_Start on the previous frame, so a held m_Start creates only one volley.
    /// </summary>
    private bool m_BufStart;

    /// <summary>
    /// エフェクトが動いているか
    /// </summary>
    /// <returns></returns>
    public bool GetActiveMove()
    {
        // Unity destroyed objects compare equal to null, so slots freed by Destroy count as empty
        // here.
        foreach (GameObject obj in m_InstanceObject)
        {
            if (null != obj)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// スタートメソッド
    /// </summary>
    void Start()
    {
        m_AttachLongRnage = GetComponent<AttachLongRange>();

        //生成数
        int create = m_AttachLongRnage.m_Number * 3;

        //各データの配列を初期化
        m_InstanceObject = new GameObject[create];
        m_InstanceVector = new Vector3[create];
        m_InstanceTime = new float[create];
        m_InstanceType = new AttachLongRange.LONGRANGE_TYPE[create];

        if (m_AttachLongRnage.m_Type == AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE)
        {
            // Only arcing attacks get these arrays; a slot is given the TARGET_CAVE type only when
            // m_Type is TARGET_CAVE, so the arrays exist whenever they are used.
            m_InstanceMoveX = new float[create];
            m_InstanceMoveY = new float[create];
        }

        //ユニットデータを取得
        m_UnitMain = GetComponentInParent<UnitMain>();
        // m_BattleMain may be null; Update and InstanceMove then fall back to no pause, speed 1
        // and Time.deltaTime.
        m_BattleMain = m_UnitMain.BattleMain;
    }

    /// <summary>
    /// アップデートメソッド
    /// </summary>
    void Update()
    {
        if (null != m_BattleMain)
        {
            if (m_BattleMain.GetPause) { return; }
        }

        // Rising edge of m_Start: create once, then wait until m_Start goes false again before
        // another volley can start.
        if (m_AttachLongRnage.m_Start && !m_BufStart)
        {
            //生成フラグが立っているとき
            CreateInstance();
            m_BufStart = true;
        }
        else if (!m_AttachLongRnage.m_Start)
        {
            m_BufStart = false;
        }

        //移動命令
        InstanceMove();
    }

    /// <summary>
    /// インスタンスの生成処理
    /// </summary>
    void CreateInstance()
    {
        // add is reused: first as the spawn offset, then as the direction vector stored in
        // m_InstanceVector.
        Vector3 add;
        int create, pattern, number;
        float rndMove;
        // Counts the copies made in this call; it indexes m_Appoint, marks the first shot (0) for
        // random spread, and ends the loop at m_Number.
        int appoint = 0;
        Collider col;

        //オリジナルのプレハブを設定(指定されていればエフェクトを生成する)
        GameObject orijinalEffectObj ;
        // When the prefab carries an AttachEffect, the object returned by its GetInstanceObject is
        // cloned instead of the prefab itself.
        if (null == m_AttachLongRnage.m_Object.GetComponent<AttachEffect>())
        {
            orijinalEffectObj = m_AttachLongRnage.m_Object;
        }
        else
        {
            orijinalEffectObj = m_AttachLongRnage.m_Object.GetComponent<AttachEffect>().GetInstanceObject;
        }

        //生成数
        for (int i = 0; i < m_InstanceObject.Length; i++)
        {
            //オブジェクトがあればスキップ
            if (null != m_InstanceObject[i]) { continue; }


            //オブジェクトの生成
            m_InstanceObject[i] = GameObject.Instantiate(orijinalEffectObj, orijinalEffectObj.transform.position, Quaternion.identity) as GameObject;

            //オブジェクトのアクティブ化
            m_InstanceObject[i].SetActive(true);


            col = m_InstanceObject[i].GetComponentInChildren<Collider>();
            if (null != col)
            {
                //コライダーのアクティブ化
                col.enabled = true;
            }

            //すべてのトランスフォームをアクティブ化
            var transforms = m_InstanceObject[i].GetComponentsInChildren<Transform>(true);
            // Passing true includes inactive children, so every nested object of the copy is
            // switched on.
            foreach (var t in transforms)
            {
                t.gameObject.SetActive(true);
            }

            //パーティクルが存在する際、生成オブジェクトの角度をオリジナルの角度に置き換え
            if (null != m_InstanceObject[i].particleSystem)
            {
                // Only copies with a particle system take over the prefab's local rotation; the
                // rest keep Quaternion.identity.
                m_InstanceObject[i].transform.localRotation = orijinalEffectObj.transform.localRotation;
            }

            // Damage data is sent only when the owner has a Unit.
            if (null != m_UnitMain.Unit)
            {
                #region ダメージ情報を伝達する
                UnitAttackCollsion coll = m_InstanceObject[i].GetComponentInChildren<UnitAttackCollsion>();
                if (null != coll)
                {
                    coll.SendMessage("SetDamageInfo", m_UnitMain);
                    coll.SendMessage("SetType", m_UnitMain.Unit.NowStatus.Type);

                    if (!m_AttachLongRnage.m_Pierce)
                    {
                        // Non-piercing shots also get their own instance ID.
                        coll.SendMessage("SetInstanceID", m_InstanceObject[i].GetInstanceID());
                    }
                }
                #endregion
            }


            #region 方向ベクトルの作成
            add = Vector3.zero;

            //遠距離タイプから分岐
            switch (m_AttachLongRnage.m_Type)
            {
                case AttachLongRange.LONGRANGE_TYPE.STRAIGHT://直進
                case AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT://標的への直進
                case AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE://標的への山なり
                    //オブジェクトの位置を調整
                    pattern = i % 2;//パターン 偶数で0 奇数で1
                    // The offset uses the slot index i, not appoint, so spacing depends on which
                    // slots were free. Slots 0 and 1 both get offset 0, slot 2 gets +m_Space, slot
                    // 3 gets -m_Space, and slot 4 gets +2·m_Space.
                    number = i / 2;//どのくらい離れるか 偶数と奇数の場合は同じ値

                    if (pattern == 0) //偶数(左右一セット目)
                    {
                        add.x += m_AttachLongRnage.m_Space.x * number;
                        add.y += m_AttachLongRnage.m_Space.y * number;
                        add.z += m_AttachLongRnage.m_Space.z * number;
                    }
                    else //奇数(左右二セット目)
                    {
                        add.x -= m_AttachLongRnage.m_Space.x * number;
                        add.y -= m_AttachLongRnage.m_Space.y * number;
                        add.z -= m_AttachLongRnage.m_Space.z * number;
                    }
                    break;
                case AttachLongRange.LONGRANGE_TYPE.TARGET_APPOINT://標的に指定位置から直進
                    //オブジェクトの位置を調整
                    add = m_AttachLongRnage.m_Appoint[appoint];
                    break;
            }


            //インスタンスの位置を調整
            m_InstanceObject[i].transform.localPosition += add;


            //遠距離タイプを保存
            m_InstanceType[i] = m_AttachLongRnage.m_Type;

            //タイプ設定
            if (m_AttachLongRnage.m_Type == AttachLongRange.LONGRANGE_TYPE.HYDRO_PRESSURE)
            {
                #region 特殊タイプの位置調整
                //標的がいる場合
                if (null != m_UnitMain.ApointObject)
                {
                    // HYDRO_PRESSURE does not fly; the target point passed to the particle's Play
                    // is the target's position or, without one, a point 3 units ahead of this
                    // object on the facing side (left when there is no Unit).
                    add = m_UnitMain.ApointObject.transform.position;
                }
                else
                {
                    add = this.transform.position;
                    if (null == m_UnitMain.Unit)
                    {
                        add.x += -3;
                    }
                    else if(m_UnitMain.Unit.NowStatus.Look == CharacterStatus.LookAt.LEFT)
                    {
                        add.x += -3;
                    }
                    else
                    {
                        add.x += 3;
                    }
                }
                // The aim point's height is always forced to 0.1.
                add.y = 0.1f;

                // BattleParticleMotion is preferred; BattleParticle is used only when the copy has
                // none.
                BattleParticleMotion bpm = m_InstanceObject[i].GetComponentInChildren<BattleParticleMotion>();
                if (null != bpm)
                {
                    bpm.Play(m_UnitMain, add);
                }
                else 
                {
                    BattleParticle bp = m_InstanceObject[i].GetComponentInChildren<BattleParticle>();
                    if (null != bp)
                    {
                        bp.Play(m_UnitMain, add, false);
                    }
                }
                #endregion
            }
            else if (m_AttachLongRnage.m_Type == AttachLongRange.LONGRANGE_TYPE.FIRE_BALL)
            {
                #region 火球移動タイプ
                // The x of m_PointAngle is mirrored for a left-facing unit or a missing Unit. The
                // prefab's local position is then subtracted and the result normalized into a unit
                // direction.
                if (null == m_UnitMain.Unit)
                {
                    add.x = -m_AttachLongRnage.m_PointAngle.x;
                }
                else if (m_UnitMain.Unit.NowStatus.Look == CharacterStatus.LookAt.LEFT)
                {
                    add.x = -m_AttachLongRnage.m_PointAngle.x;
                }
                else
                {
                    add.x = m_AttachLongRnage.m_PointAngle.x;
                }
                add.y = m_AttachLongRnage.m_PointAngle.y;
                add.z = m_AttachLongRnage.m_PointAngle.z;
                add -= orijinalEffectObj.transform.localPosition;
                add.Normalize();
                #endregion
            }
            else
            {
                #region その他タイプの方向と位置の設定
                //標的指定がない場合
                if (null == m_UnitMain.ApointObject || m_AttachLongRnage.m_Type == AttachLongRange.LONGRANGE_TYPE.STRAIGHT)
                {
                    if (null == m_UnitMain.Unit)
                    {
                        add.x = -0.1f;
                    }
                    else if (m_UnitMain.Unit.NowStatus.Look == CharacterStatus.LookAt.LEFT)
                    {
                        add.x = -0.1f;
                    }
                    else
                    {
                        add.x = 0.1f;
                    }
                    add.y = 0;
                    add.z = 0;
                    add.Normalize();

                    //向きを調整
                    Quaternion q = Quaternion.LookRotation(add);
                    // Euler angles are rebuilt from the look rotation by swapping x and z and
                    // adding 90 to y, the same conversion used for every aimed copy and the arc
                    // heading.
                    m_InstanceObject[i].transform.eulerAngles = new Vector3(q.eulerAngles.z, q.eulerAngles.y + 90, q.eulerAngles.x);

                    switch (m_InstanceType[i])
                    {
                        case AttachLongRange.LONGRANGE_TYPE.TARGET_RANDOM: //ランダムに左右ずらす
                            // The first copy of a volley flies true; later copies get a spread
                            // drawn between ±(|add| · m_Random), and |add| is 1 here.
                            if (appoint == 0)//最初の一発目はずれない
                                rndMove = 0;
                            else////ランダムにずらす
                            {
                                float moveLength = 0;
                                moveLength = add.magnitude * m_AttachLongRnage.m_Random;
                                rndMove = Random.Range(moveLength, -moveLength);
                            }

                            //方向を調整
                            if (null == m_UnitMain.Unit)
                            {
                                // Adding ±3 to x leaves the vector unnormalized; e.g. facing right
                                // with rndMove 0.2 gives (4, 0.2, 0.2), which is later doubled.
                                add.x += -3;
                            }
                            else if (m_UnitMain.Unit.NowStatus.Look == CharacterStatus.LookAt.LEFT)
                            {
                                add.x += -3;
                            }
                            else
                            {
                                add.x += 3;
                            }
                            add.y += rndMove;
                            add.z += rndMove;
                            break;

                        case AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE: //山なり移動
                            //ほかのモードに置き換え
                            m_InstanceType[i] = AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT;
                            break;
                    }
                }
                else
                {
                    //標的の座標を取得
                    //大きさの半分ずらして、先頭の座標からスタートにする
                    add.x = m_UnitMain.ApointObject.transform.position.x - orijinalEffectObj.transform.position.x;
                    // Aims at half the height of the target's first BoxCollider above its
                    // position, measured from the prefab's position rather than the offset copy;
                    // the target needs a BoxCollider in its children.
                    add.y = m_UnitMain.ApointObject.transform.position.y + (m_UnitMain.ApointObject.GetComponentInChildren<BoxCollider>().size.y * 0.5f) - orijinalEffectObj.transform.position.y;
                    add.z = m_UnitMain.ApointObject.transform.position.z - orijinalEffectObj.transform.position.z;



                    //一定距離より近い場合は直線に変更
                    if (m_AttachLongRnage.m_Type == AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE)
                    {
                        // Targets closer than 3 units are hit with a straight shot instead of an
                        // arc.
                        if (3 > add.magnitude)
                        {
                            m_InstanceType[i] = AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT;
                        }
                        else
                        {
                            m_InstanceType[i] = AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE;
                        }
                    }

                    switch (m_InstanceType[i])
                    {
                        //標的への直進と指定位置からの直進
                        #region 直進
                        case AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT:
                        case AttachLongRange.LONGRANGE_TYPE.TARGET_APPOINT:
                            //方向ベクトルを正規化
                            add.Normalize();

                            //標的の方向に移動
                            Quaternion q = Quaternion.LookRotation(add);
                            m_InstanceObject[i].transform.eulerAngles = new Vector3(q.eulerAngles.z, q.eulerAngles.y + 90, q.eulerAngles.x);
                            break;
                        #endregion

                        //山なり移動
                        #region
                        case AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE:
                            //X方向の距離の半分と開始時の高さを保存
                            m_InstanceMoveX[i] = add.x * 0.5f;
                            m_InstanceMoveY[i] = orijinalEffectObj.transform.position.y;

                            //移動に必要な回数を算出
                            create = (int)(add.magnitude / m_AttachLongRnage.m_Speed);

                            if (create == 0)
                            {
                                create = 1;
                            }

                            //山なり移動のY座標を調整
                            add.x /= create;
                            add.z /= create;
                            // InstanceMove sets the height to start + 2·k·X0² − k·X², with k =
                            // 0.03125, X0 the first counter and X the counter before each step;
                            // with the doubled vector below this reaches start + 1.5625 when X
                            // hits 0 in the example.
                            add.y = Mathf.Pow(m_InstanceMoveX[i], 2) * 0.03125f;
                            break;
                        #endregion

                        //エフェクトをランダムに配置する
                        #region
                        case AttachLongRange.LONGRANGE_TYPE.TARGET_RANDOM: //ランダムに左右ずらす
                            if (appoint == 0)//最初の一発目はずれない
                                rndMove = 0;
                            else//ランダムにずらす
                            {
                                float moveLength = 0;
                                moveLength = add.magnitude * m_AttachLongRnage.m_Random;
                                rndMove = Random.Range(moveLength, -moveLength);
                            }

                            //方向を調整
                            add.x += rndMove;
                            add.y += rndMove;
                            add.z += rndMove;
                            break;
                        #endregion
                    }
                }
                #endregion
            }

            //ベクトルを保存
            m_InstanceVector[i] = add;
            // Every stored vector is doubled, including arc steps, so in the example x moves 1.0
            // per step and the counter drops from 5 to 0 in 5 steps.
            m_InstanceVector[i] *= 2.0f;

            #endregion

            //時間の初期化
            m_InstanceTime[i] = 3f;

            //指定を一つ進める
            appoint += 1;
            // Stops after m_Number copies; with fewer free slots the volley is smaller.
            if (m_AttachLongRnage.m_Number <= appoint) { break; }
        }
    }

    /// <summary>
    /// 動きの更新処理
    /// </summary>
    void InstanceMove()
    {
        // Nothing to move before Start has allocated the arrays.
        if (null == m_InstanceObject) { return; }
        Vector3 move, rot;
        float moveY;
        Quaternion q;

        // Frames elapsed relative to BattleData.FrameSecond; a frame twice as long as FrameSecond
        // gives fps 2, so per-frame vectors keep the same speed over time.
        float fps = Time.deltaTime / BattleData.FrameSecond;

        //バトル速度を取得
        float speed = 1;
        float delta = Time.deltaTime;
        if (null != m_BattleMain)
        {
            speed = m_BattleMain.GetBattleSpeed;
            // The lifetime countdown uses the battle's own delta, which can differ from the frame
            // time used for movement.
            delta = m_BattleMain.DeltaTime();
        }

        float m_MoveSpeed = m_AttachLongRnage.m_Speed * speed;

        // Arcs move in whole steps: the truncated product of battle speed and fps, at least 1.
        // E.g. speed 2 with fps 1 gives 2 steps, while speed 1 with fps 1.9 gives 1.
        int roop = (int)(speed * fps);
        if (roop == 0)
        {
            roop = 1;
        }


        for (int i = 0; i < m_InstanceObject.Length; i++)
        {
            #region オブジェクトが存在した場合のみ移動可能 && ハイドロじゃない時
            if (null == m_InstanceObject[i]) { continue; }

            // HYDRO_PRESSURE copies are driven by their particle Play call, and this loop never
            // times them out or removes them.
            if (m_InstanceType[i] == AttachLongRange.LONGRANGE_TYPE.HYDRO_PRESSURE)
            {
                continue;
            }
            #endregion

            //移動処理
            switch (m_InstanceType[i])
            {
                //直線、ターゲットに飛ばす、ランダム、目標位置に飛ばす
                case AttachLongRange.LONGRANGE_TYPE.STRAIGHT:
                case AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT:
                case AttachLongRange.LONGRANGE_TYPE.TARGET_RANDOM:
                case AttachLongRange.LONGRANGE_TYPE.TARGET_APPOINT:
                case AttachLongRange.LONGRANGE_TYPE.FIRE_BALL:
                    //パーティクルが付いていたら速さを一緒に変化させる
                    if (null != m_InstanceObject[i].particleSystem)
                    {
                        // Particle playback follows the battle speed so the effect stays in sync
                        // with the movement.
                        m_InstanceObject[i].particleSystem.playbackSpeed = speed;
                    }

                    // Straight types move smoothly: vector × m_Speed × battle speed × fps per
                    // frame.
                    move.x = m_InstanceVector[i].x * m_MoveSpeed;
                    move.y = m_InstanceVector[i].y * m_MoveSpeed;
                    move.z = m_InstanceVector[i].z * m_MoveSpeed;
                    move *= fps;
                    m_InstanceObject[i].transform.position += move;
                    break;

                case AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE:
                    //角度調整するために前回の座標を保存
                    rot = m_InstanceObject[i].transform.position;

                    //バトル速度分ループさせて移動量を増やす
                    for (int j = 0; j < roop; j++)
                    {
                        move = m_InstanceVector[i];

                        //X座標のスクエアに適当な数字を掛け算して落下スピードを算出
                        moveY = (Mathf.Pow(m_InstanceMoveX[i], 2) * 0.03125f);
                        move.y -= moveY;
                        m_InstanceMoveX[i] -= move.x;

                        // Refreshed inside the loop, so the heading comes from the last step only.
                        rot = m_InstanceObject[i].transform.position;

                        //X座標と開始位置から決定された落下スピードを加えて最後の位置で固定したかったのでオブジェクトの座標から加算しなくなった
                        m_InstanceObject[i].transform.position = new Vector3(m_InstanceObject[i].transform.position.x + move.x, m_InstanceMoveY[i] + move.y, m_InstanceObject[i].transform.position.z + move.z);
                    }

                    //前回の座標と今の座標を比較して角度を合わせる
                    q = Quaternion.LookRotation(m_InstanceObject[i].transform.position - rot);
                    q.eulerAngles = new Vector3(q.eulerAngles.z, q.eulerAngles.y + 90, q.eulerAngles.x);
                    m_InstanceObject[i].transform.rotation = q;

                    break;
            }


            //ビューポートから見て表示するかどうかを判断する
            Vector3 vp = Camera.main.WorldToViewportPoint(m_InstanceObject[i].transform.position);


            //時間を減らして
            m_InstanceTime[i] -= delta;

            //時間切れ
            if (0 > m_InstanceTime[i])
            {
                //パーティクルが付いていたら消し去る
                if (null != m_InstanceObject[i].particleSystem)
                {
                    m_InstanceObject[i].particleSystem.Clear();
                }

                Destroy(m_InstanceObject[i]);
            }
            //位置が0以下になったら
            else if (0 > m_InstanceObject[i].transform.position.y)
            {
                // A fire ball that lands spawns the m_Explosion effect at its position; the effect
                // must have a BattleParticle and gets damage data only when the owner has a Unit.
                if (m_InstanceType[i] == AttachLongRange.LONGRANGE_TYPE.FIRE_BALL)
                {
                    #region 着弾エフェクトの生成
                    //オリジナルのプレハブを設定(指定されていればエフェクトを生成する)
                    GameObject orijinalEffectObj;
                    if (null == m_AttachLongRnage.m_Explosion.GetComponent<AttachEffect>())
                    {
                        orijinalEffectObj = m_AttachLongRnage.m_Explosion;
                    }
                    else
                    {
                        orijinalEffectObj = m_AttachLongRnage.m_Explosion.GetComponent<AttachEffect>().GetInstanceObject;
                    }
                    GameObject waterEffect = GameObject.Instantiate(orijinalEffectObj, m_InstanceObject[i].transform.position, Quaternion.identity) as GameObject;
                    waterEffect.SetActive(true);
                    if (null != waterEffect.particleSystem)
                    {
                        waterEffect.particleSystem.renderer.enabled = true;
                    }
                    waterEffect.GetComponent<BattleParticle>().Play(m_UnitMain, m_InstanceObject[i].transform.position, false);
                    if (null != m_UnitMain.Unit)
                    {
                        waterEffect.SendMessage("SetDamageInfo", m_UnitMain);
                        waterEffect.SendMessage("SetType", m_UnitMain.Unit.NowStatus.Type); 
                    }
                    #endregion
                }

                //パーティクルが付いていたら消し去る
                if (null != m_InstanceObject[i].particleSystem)
                {
                    m_InstanceObject[i].particleSystem.Clear();
                }

                Destroy(m_InstanceObject[i]);
            }
            //カメラ外にまで動く(火球を除く)
            else if (vp.y < -0.05f || vp.y > 1.05f)
            {
                if (m_InstanceType[i] == AttachLongRange.LONGRANGE_TYPE.FIRE_BALL)
                {
                    // Fire balls are kept off-screen so they can still land and explode.
                    continue;
                }

                //パーティクルが付いていたら消し去る
                if (null != m_InstanceObject[i].particleSystem)
                {
                    m_InstanceObject[i].particleSystem.Clear();
                }

                Destroy(m_InstanceObject[i]);
            }
        }
    }

}
