/*
 * Holds one mission's state as mutable properties, filled by setters after the parameterless
 * constructor, with integer codes compared against the three nested enums. Derived properties
 * combine status and confirm_status to decide three things: whether rewards can be collected,
 * whether the stamp animation still has to play, and whether a confirm step is pending. Progress
 * is achievement_value divided by target_value. The same ratio picks the pie-chart colour through
 * MstPrincessWord.
 */
using System;
using Belrador.System.API.Common;

public class MissionInfo {

    #region [ StatusEnum enum ]

    /// <summary>
    /// Values stored in status; Cleared means achieved with rewards not yet collected, and Received
    /// means the rewards were collected.
    /// </summary>
    public enum StatusEnum
    {
        Progress = 1, // 挑戦中
        Cleared = 2, // クリア
        Received = 3, // 報酬受取済
        Expired = 4, // 期限切れ
    }


    #endregion

    #region [ TypeEnum ]

    public enum TypeEnum
    {
        Normal = 1, // 1回のみ
        Daily = 2, // デイリー
        Weekly = 3, // ウイークリー
        Monthly = 4, // マンスリー
    }


    #endregion

    #region [ ConfirmStatusEnum ]

    /// <summary>
    /// Values of confirm_status; 0 is also the field's default, so a new instance counts as
    /// Unconfirmed and IsNew is true until the value is set.
    /// </summary>
    public enum ConfirmStatusEnum
    {
        Unconfirmed = 0, // 未確認
        Confirmed = 1, // 確認済
        AcheveConfirmed = 2, // 達成演出へ移行済
    }

    #endregion

    // attributes

    string mst_mission_code;

    string title;
    string contents;
    int mission_type;
    int target_value;
    int status;
    int achievement_value;
    string expire_time;
    string achievement_time;
    RewardBaseInfo[] rewards;
    int mission_word_pattern;
    int confirm_status; // 確認状態


    public MissionInfo()
	{
	}

    public string MstMissionCode { get { return mst_mission_code; } set { mst_mission_code = value; } }

    public string Title { get { return title; } set { title = value; } }

    public string Contents { get { return contents; } set { contents = value; } }

    public int MissionType { get { return mission_type; } set { mission_type = value; } }

    public int TargetValue { get { return target_value; } set { target_value = value; } }

    public int Status { get { return status; } set { status = value; } }

    public int AchievementValue { get { return achievement_value; } set { achievement_value = value; } }

    public string ExpireTime { get { return expire_time; } set { expire_time = value; } }

    public string AchievementTime { get { return achievement_time; } set { achievement_time = value; } }

    public RewardBaseInfo[] Rewards { get { return rewards; } set { rewards = value; } }

    public int MissionWordPattern { get { return mission_word_pattern; } set { mission_word_pattern = value; } }

    public int ConfirmStatus { get { return confirm_status; } set { confirm_status = value; } }

    /// <summary>
    /// 初みか？
    /// </summary>

    public bool IsNew
    {
        get
        {
            return confirm_status == (int)ConfirmStatusEnum.Unconfirmed;
        }
    }

    /// <summary>
    /// クリアしてて、報酬受取がおわってないか？
    /// </summary>

    public bool CanReceiveRewards
    {
        get
        {
            // Only Cleared (2) qualifies; Received (3), Progress (1) and Expired (4) return false.
            return status == (int)StatusEnum.Cleared;
        }
    }

    public string MissionTypeName
    {
        get
        {
            switch (mission_type)
            {
                case (int)TypeEnum.Normal:
                    return "1回のみ";
                case (int)TypeEnum.Daily:
                    return "デイリー";
                case (int)TypeEnum.Weekly:
                    return "ウィークリー";
                case (int)TypeEnum.Monthly:
                    return "マンスリー";
                default:
                    // Any value outside 1–4 throws InvalidProgramException here, including the 0
                    // left by the parameterless constructor.
                    throw new InvalidProgramException();
            }
        }
    }

    public float ProgressRatio
    {
        get
        {
            // Float division, so 3 of 5 gives 0.6, and the ratio can exceed 1 if the value passes
            // the target. A target of 0 yields Infinity, or NaN when the value is also 0, rather
            // than an exception.
            return (float)achievement_value / target_value;
        }
    }

    public MstPrincessWord.WordPattern WordPatternEnum
    {
        get
        {
            // An enum cast does not check its range, so an unknown pattern number passes through
            // unchanged.
            return (MstPrincessWord.WordPattern)mission_word_pattern;
        }
    }

    /// <summary>
    /// 円グラフの色
    /// </summary>

    public MstPrincessWord.ProgressEnum ProgressEnum
    {
        get 
        {
            return MstPrincessWord.GetMissionProgressEnum(ProgressRatio);
        }
    } 

    /// <summary>
    /// スタンプ演出の対象か？
    /// </summary>

    public bool IsStamped
    {
        get
        {
            // True for Cleared (2) and Received (3) only.
            return status == (int)StatusEnum.Cleared || (int)StatusEnum.Received == status;
        }
    }

    /// <summary>
    /// 達成演出をする必要があるか？
    /// </summary>

    public bool IsNeedStampAnimation
    {
        get
        {
            // Same condition as the Cleared/Received branch of IsNeedConfirm: a stamped mission
            // needs the animation until confirm_status reaches AcheveConfirmed (2).
            return IsStamped && confirm_status != (int)ConfirmStatusEnum.AcheveConfirmed;
        }
    }

    /// <summary>
    /// 確認処理が必要か
    /// </summary>

    public bool IsNeedConfirm
    { 
        get {
            // A mission in progress needs a confirm unless confirm_status is Confirmed (1) or
            // AcheveConfirmed (2). For example, status 1 with confirm_status 0 returns true, and
            // status 1 with confirm_status 1 returns false.
            if ((int)MissionInfo.StatusEnum.Progress == status)
            {
                 if((int)ConfirmStatusEnum.Confirmed != confirm_status 
                        && (int)ConfirmStatusEnum.AcheveConfirmed != confirm_status)
                {
                    return true;
                }               
            }
            // Cleared or Received missions need a confirm until confirm_status is 2, so status 2
            // with confirm_status 1 returns true. Expired (4) and unknown statuses skip both
            // branches and return false.
            if ((int)MissionInfo.StatusEnum.Cleared == status || (int)StatusEnum.Received == status)
            {
                if( (int)ConfirmStatusEnum.AcheveConfirmed != confirm_status) 
                {
                    return true;
                }
            }
            return false;
        }
    }
	
    public override string ToString()
    {
        // Joins the reward entries with commas inside the bracketed summary.
        return string.Format("[MissionInfo: mst_mission_code={0}, title={1}, contents={2}, mission_type={3}, target_value={4}, status={5}, achievement_value={6}, expire_time={7}, achievement_time={8}, rewards={9}, mission_word_pattern={10}]", mst_mission_code, title, contents, mission_type, target_value, status, achievement_value, expire_time, achievement_time, rewards.ToStrings().Join(","), mission_word_pattern);
    }


}
