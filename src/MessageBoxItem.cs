/*
 * Wraps one message-box entry from an API response as a read-only list item, with accessors over
 * the eleven values passed to the constructor. Entries whose box type is Message show a fixed
 * message icon. Every other entry resolves a reward item from reward_type and reward_code; it is
 * built on first use and then reused for the icon, RewardName and Denomination. The IListItem
 * members map Name and Description onto Title and Body, report the reward amount as Count, and
 * give a fixed price of zero.
 */
using System;

/// <summary>
/// メッセージボックス アイテム
/// </summary>

public class MessageBoxItem : IListItem {

    #region [BoxType enum]

    /// <summary>
    /// Numeric box types as sent in box_type; the field stays a plain int, so values outside this
    /// enum are kept and handled like Present by IconSource.
    /// </summary>
    public enum BoxTypeEnum {
        Present=1,  // 運営からのプレゼント
        Message = 2, // 運営からのメッセージ
    }

    #endregion

    // account

    int id;
    int user_id;

    // content

    int box_type;
    string reward_code;
    int reward_type;
    int reward_category;
    int reward_num;
    string title;
    string body;
    string received_at;
    string created_at;

    /// <summary>
    /// ハッシュのAPI応答からの生成
    /// </summary>

    public MessageBoxItem(
        int id,
        int user_id,
        int box_type,
        string reward_code,     // NULLを含む
        int reward_type,
        int reward_category,
        int reward_num,
        string title,
        string body,
        string received_at,     // NULLを含む
        string created_at
	)
    {
        // Values are stored without checks; reward_code and received_at may be null, and
        // IsReceived reads a null received_at as not yet received.
        this.id = id;
        this.user_id = user_id;
        this.box_type = box_type;
        this.reward_code = reward_code;
        this.reward_type = reward_type;
        this.reward_category = reward_category;
        this.reward_num = reward_num;
        this.title = title;
        this.body = body;
        this.received_at = received_at;
        this.created_at = created_at;
    }

    // accessor

    public int Id
    {
        get
        {
            return id;
        }
    }
    public int UserId
    {
        get
        {
            return user_id;
        }
    }
    public int BoxType
    {
        get
        {
            return box_type;
        }
    }

    public string RewardCode
    {
        get
        {
            return reward_code;
        }
    }

    public int RewardType
    {
        get
        {
            return reward_type;
        }
    }

    public int RewardCategory
    {
        get
        {
            return reward_category;
        }
    }

    public int RewardNum
    {
        get
        {
            return reward_num;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }
    }

    public string Body
    {
        get
        {
            return body;
        }
    }

    public string CreatedAt
    {
        get
        {
            return created_at;
        }
    }

    public string ReceivedAt
    {
        get
        {
            return received_at;
        }
    }

    public bool IsReceived
    {
        get
        {
            // True only when received_at holds a non-empty string; both null and "" count as not
            // received.
            return !String.IsNullOrEmpty(received_at);
        }
    }

    // ゲッター

    # region html

    public string RewardName { get { return RewardItem.Name; } }
    /// <summary>
    /// RewardName and Denomination both go through RewardItem, so reading either one builds the
    /// reward item even for a Message entry.
    /// </summary>
    public string Denomination { get { return RewardItem.Denomination; } }

	# endregion

    Reward.RewardItem m_rewardItem;
    Reward.RewardItem RewardItem
    {
        get
        {
            // Builds the reward item only on first access; if CreateRewardItem returns null, the
            // next access calls it again.
            if (m_rewardItem == null)
            {
                m_rewardItem = Reward.CreateRewardItem(reward_type, reward_code);
            }
            return m_rewardItem;
        }
    }

    public override String ToString()
    {
        return string.Format("[MessageBoxItem: id={0}, user_id={1}, box_type={2}, reward_code={3}, reward_type={4}, reward_category={5}, reward_num={6}, title={7}, body={8}, received_at={9}, created_at={10}]", id, user_id, box_type, reward_code, reward_type, reward_category, reward_num, title, body, received_at, created_at);

    }

    #region IListItem

    public IIconSource IconSource
    {
        get
        {
            // Only box_type 2 (Message) gets the shared message icon; 1 (Present) and any unknown
            // value fall through to the lazily built reward item.
            if (box_type == (int)BoxTypeEnum.Message)
            {
                return OtherItem.Message;
            }
            else
            {
                return RewardItem;
            }
        }
    }

    public string Name
    {
        get
        {
            return Title;
        }
    }

    public string Description
    {
        get
        {
            return Body;
        }
    }

    public bool CanSubmit
    {
        get
        {
            return true;
        }
    }

    public int Count
    {
        get
        {
            // Reports the reward amount; the setter discards whatever is assigned, so Count always
            // returns the value given to the constructor.
            return RewardNum;
        }
        set
        {
            // meaningless
        }
    }

    public int Price
    {
        get
        {
            return 0;
        }
    }

    #endregion
}
