/*
 * Keeps the six jobs in a static in-memory array and finds them by id or by code with a linear
 * Array.Find, which returns null when nothing matches. No database table is involved.
 */
using System;

public class MstJob
{ 
	private int id;
	private string code;
	private string name;
	
	public MstJob (int id, string code, string name)
	{
		this.id = id;
		this.code = code;
		this.name = name;
    }

    /// <summary>
    /// These instances are shared, so using the public setters on one changes it for every later
    /// lookup.
    /// </summary>
    private static MstJob[] mJobs = new MstJob[] {
        new MstJob(1, "JOB_FIGHTER", "剣士"),
        new MstJob(2, "JOB_KNIGHT", "騎士"),
        new MstJob(3, "JOB_CLERIC", "僧侶"),
        new MstJob(4, "JOB_MAGICIAN", "魔法使い"),
        new MstJob(5, "JOB_ARCHER", "弓使い"),
        new MstJob(6, "JOB_MARCIAL_ARTIST", "武闘家"),
    };

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public string Code
    {
        get { return this.code; }
        set { this.code = value; }
    }

    public static MstJob FindById(int id)
    {
        return Array.Find(mJobs, j => j.Id == id );
    }
    public static MstJob FindByCode(string code)
    {
        // The code comparison uses string ==, so it is exact and case-sensitive.
        return Array.Find(mJobs, j => j.Code == code);
    }
}
