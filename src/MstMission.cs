/// <summary>
/// Immutable mission record with a code, index, title, contents and category, plus a shared NULL
/// instance made of empty strings and zeros. FindByCode returns that same NULL object for every
/// code, so callers always get a non-null value they can compare against MstMission.NULL.
/// </summary>
public class MstMission
{ 
	/// <summary>
	/// This is a public static field and not readonly, so assigning to it changes what FindByCode
	/// returns.
	/// </summary>
	public static MstMission NULL = new MstMission(string.Empty, 0, string.Empty, string.Empty, 0);

	private string code;
	private int mission_index;
	private string title;
	private string contents;
	private int mission_category;

	public MstMission (string code, int mission_index, string title, string contents, int mission_category)
	{
		this.code = code;
		this.mission_index = mission_index;
		this.title = title;
		this.contents = contents;
		this.mission_category = mission_category;
	}

	public string Code {
		get { return this.code; }
	}

	public int MissionIndex {
		get { return this.mission_index; }
	}

	public string Title {
		get { return this.title; }
	}

	public string Contents {
		get { return this.contents; }
	}

	public int MissionCategory {
		get { return this.mission_category; }
	}

	/// <summary>
	/// このメソッドは今のところ何もしない
	/// </summary>
	/// <returns>The by code.</returns>
	/// <param name="code">Code.</param>
	public static MstMission FindByCode(string code)
	{
		return NULL;
	}
}
