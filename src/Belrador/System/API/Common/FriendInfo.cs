/*
 * A mutable holder for another player's profile: id, name, level, comment, last action time, a
 * Reinforcement unit and a knights id. Each value sits behind a get/set property that does no
 * validation.
 */
namespace Belrador.System.API.Common 
{
    /// <summary>
    /// 他プレイヤー情報クラス
    /// </summary>
    public class FriendInfo
    {
        /// <summary>
        /// These fields are protected, so subclasses can also write them directly without going
        /// through the setters.
        /// </summary>
        protected int user_id;
        protected string name;
        protected int user_lv;
        protected string comment;
        /// <summary>
        /// This is kept as the raw string; nothing here parses it into a date.
        /// </summary>
        protected string last_action_at;
        protected Reinforcement reinforcement_unit;
        protected string knights_id;

        public int UserId {
            get { return user_id; }
            set { user_id = value; }
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }

        public int UserLv {
            get { return user_lv; }
            set { user_lv = value; }
        }

        public string Comment {
            get { return comment; }
            set { comment = value; }
        }

        public string LastActionAt {
            get { return last_action_at; }
            set { last_action_at = value; }
        }

        public Reinforcement ReinforcementUnit {
            get { return reinforcement_unit; }
            set { reinforcement_unit = value; }
        }

        public string KnightsId {
            get { return knights_id; }
            set { knights_id = value; }
        }

        /// <summary>
        /// The Reinforcement field is formatted through its own ToString, and null fields print as
        /// empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[FriendInfo: user_id={0}, name={1}, user_lv={2}, comment={3}, last_action_at={4}, reinforcement_unit={5}, knights_id={6}]", user_id, name, user_lv, comment, last_action_at, reinforcement_unit, knights_id);
        }
    }
}
