/// <summary>
/// Mutable record of one ranking result per event: an event master code, rank and point, each a
/// plain property, with ToString reading back through those properties.
/// </summary>
public class RankingHistory
{
	public RankingHistory()
	{
	}

	private string mst_event_code;
	private int rank;
	private int point;

	public string MstEventCode
	{
		get
		{
			return mst_event_code;
		}

		set
		{
			mst_event_code = value;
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

	public override string ToString()
	{
		return string.Format( "[RankingHistory: MstEventCode={0}, Rank={1}, Point={2}]",
							  MstEventCode, Rank, Point );
	}
}
