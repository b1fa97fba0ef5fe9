// Stand-in for the SQLiteKit plugin's SQLiteDB: a connection to an SQLite file, over Microsoft.Data.Sqlite.
using Microsoft.Data.Sqlite;

/// <summary>
/// One open database file. Open creates the file when it is missing. Statements run on it
/// through SQLiteQuery.
/// </summary>
public class SQLiteDB
{
	private SqliteConnection m_connection;

	public void Open(string path)
	{
		Close();
		var builder = new SqliteConnectionStringBuilder();
		builder.DataSource = path;
		builder.Mode = SqliteOpenMode.ReadWriteCreate;
		// Without pooling Close really closes the file.
		builder.Pooling = false;
		m_connection = new SqliteConnection(builder.ToString());
		m_connection.Open();
	}

	/// <summary>
	/// The plugin passes the key to an encrypting SQLite build. The SQLite here has no
	/// encryption, so files stay plain and the key is not used.
	/// </summary>
	public void Key(string key)
	{
	}

	public void Close()
	{
		if (m_connection != null)
		{
			m_connection.Close();
			m_connection.Dispose();
			m_connection = null;
		}
	}

	internal SQLitePCL.sqlite3 Handle
	{
		get
		{
			if (m_connection == null)
			{
				throw new System.InvalidOperationException("SQLiteDB is not open");
			}
			return m_connection.Handle;
		}
	}
}
