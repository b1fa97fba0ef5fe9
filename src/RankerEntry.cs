/*
 * Mutable records for one ranking row. RankerEntry carries an index, rank, point, a princess
 * master code and a nested RankerInfo describing the ranked player. Every property is a plain
 * get/set over its field with no checks.
 */
using System;

public class RankerEntry
{
	public RankerEntry()
	{
	}

	private int index;
	private int rank;
	private int point;
	private string mst_princess_code;
	/// <summary>
	/// Null until assigned through User.
	/// </summary>
	private RankerInfo user;

	public int Index
	{
		get
		{
			return index;
		}

		set
		{
			index = value;
		}
	}

	public int Rank
	{
		get
		{
			return rank;
		}

		set
		{
			rank = value;
		}
	}

	public int Point
	{
		get
		{
			return point;
		}

		set
		{
			point = value;
		}
	}

	public string MstPrincessCode
	{
		get
		{
			return mst_princess_code;
		}

		set
		{
			mst_princess_code = value;
		}
	}

	public RankerInfo User
	{
		get
		{
			return user;
		}

		set
		{
			user = value;
		}
	}

	public override string ToString()
	{
		// A null user formats as an empty value; otherwise RankerInfo.ToString supplies its text.
		return string.Format( "[RankerEntry: index={0}, rank={1}, point={2}, mst_princess_code={3}, user={4}]", index, rank, point, mst_princess_code, user );
	}

	/// <summary>
	/// Player details for a ranking row, including a Reinforcement unit.
	/// </summary>
	public class RankerInfo
	{
		public RankerInfo()
		{
		}

		private string name;
		private string comment;
		private int user_id;
		private int user_lv;
		private Reinforcement reinforcement_unit;

		public string Name
		{
			get
			{
				return name;
			}

			set
			{
				name = value;
			}
		}

		public string Comment
		{
			get
			{
				return comment;
			}

			set
			{
				comment = value;
			}
		}

		public int UserId
		{
			get
			{
				return user_id;
			}

			set
			{
				user_id = value;
			}
		}

		public int UserLv
		{
			get
			{
				return user_lv;
			}

			set
			{
				user_lv = value;
			}
		}

		public Reinforcement ReinforcementUnit
		{
			get
			{
				return reinforcement_unit;
			}

			set
			{
				reinforcement_unit = value;
			}
		}

		public override string ToString()
		{
			// Leaves the comment out of the formatted text.
			return string.Format("[RankerInfo: name={0}, user_id={1}, user_lv={2}, reinforcement_unit={3}]",
								 name, user_id, user_lv, reinforcement_unit);
		}
	}
}
