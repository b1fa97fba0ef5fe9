// Stand-in for the SQLiteKit plugin's SQLiteQuery: one prepared statement, bound by 1-based index, stepped row by row.
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using SQLitePCL;

/// <summary>
/// A statement prepared on an SQLiteDB. BindAt(value, index) binds the index-th parameter,
/// counting from 1. Step runs it and moves to the next row, returning false once no row is
/// left. The getters read a column of the current row by name. When the text holds several
/// statements, the ones after the first run once the first is done.
/// </summary>
public class SQLiteQuery
{
	/// <summary>The storage classes GetFieldType answers, as SQLite numbers them.</summary>
	public const int INTEGER = raw.SQLITE_INTEGER;
	public const int DOUBLE = raw.SQLITE_FLOAT;
	public const int BLOB = raw.SQLITE_BLOB;
	public const int NULL = raw.SQLITE_NULL;

	private SQLiteDB m_db;
	private sqlite3_stmt m_stmt;
	private string m_tail;
	private string[] m_names;
	private Dictionary<string, int> m_columnIndex = new Dictionary<string, int>();

	public SQLiteQuery(SQLiteDB db, string query)
	{
		m_db = db;
		m_stmt = Prepare(query, out m_tail);
		var count = m_stmt == null ? 0 : raw.sqlite3_column_count(m_stmt);
		m_names = new string[count];
		for (var i = 0; i < count; i++)
		{
			m_names[i] = raw.sqlite3_column_name(m_stmt, i).utf8_to_string();
			if (!m_columnIndex.ContainsKey(m_names[i]))
			{
				m_columnIndex[m_names[i]] = i;
			}
		}
	}

	/// <summary>The column names of the result, in order.</summary>
	public string[] Names
	{
		get { return m_names; }
	}

	public void BindAt(int value, int index)
	{
		Check(raw.sqlite3_bind_int(Statement, index, value));
	}

	public void BindAt(string value, int index)
	{
		Check(value == null ? raw.sqlite3_bind_null(Statement, index) : raw.sqlite3_bind_text(Statement, index, value));
	}

	public void BindAt(byte[] value, int index)
	{
		Check(value == null ? raw.sqlite3_bind_null(Statement, index) : raw.sqlite3_bind_blob(Statement, index, value));
	}

	public bool Step()
	{
		if (m_stmt == null)
		{
			return false;
		}
		var rc = raw.sqlite3_step(m_stmt);
		if (rc == raw.SQLITE_ROW)
		{
			return true;
		}
		if (rc != raw.SQLITE_DONE)
		{
			Check(rc);
		}
		RunTail();
		return false;
	}

	public int GetInteger(string column)
	{
		return raw.sqlite3_column_int(Statement, IndexOf(column));
	}

	public double GetDouble(string column)
	{
		return raw.sqlite3_column_double(Statement, IndexOf(column));
	}

	public string GetString(string column)
	{
		return raw.sqlite3_column_text(Statement, IndexOf(column)).utf8_to_string();
	}

	public byte[] GetBlob(string column)
	{
		var index = IndexOf(column);
		if (raw.sqlite3_column_type(Statement, index) == raw.SQLITE_NULL)
		{
			return null;
		}
		return raw.sqlite3_column_blob(Statement, index).ToArray();
	}

	public bool IsNULL(string column)
	{
		return GetFieldType(column) == NULL;
	}

	/// <summary>The storage class of the column's value in the current row (INTEGER, DOUBLE, TEXT, BLOB or NULL).</summary>
	public int GetFieldType(string column)
	{
		return raw.sqlite3_column_type(Statement, IndexOf(column));
	}

	public void Release()
	{
		if (m_stmt != null)
		{
			m_stmt.Dispose();
			m_stmt = null;
		}
	}

	private sqlite3_stmt Statement
	{
		get
		{
			if (m_stmt == null)
			{
				throw new InvalidOperationException("SQLiteQuery has no statement (released, or the text was empty)");
			}
			return m_stmt;
		}
	}

	private int IndexOf(string column)
	{
		int index;
		if (!m_columnIndex.TryGetValue(column, out index))
		{
			throw new ArgumentException("SQLiteQuery: no column named " + column, "column");
		}
		return index;
	}

	/// <summary>
	/// Prepares the first statement of sql; null when sql holds no statement.
	/// </summary>
	private sqlite3_stmt Prepare(string sql, out string tail)
	{
		sqlite3_stmt stmt;
		var rc = raw.sqlite3_prepare_v2(m_db.Handle, sql, out stmt, out tail);
		Check(rc);
		if (stmt == null || stmt.IsInvalid)
		{
			return null;
		}
		return stmt;
	}

	/// <summary>
	/// Runs the statements that followed the first one in the text, each to its end.
	/// </summary>
	private void RunTail()
	{
		while (!string.IsNullOrWhiteSpace(m_tail))
		{
			var next = Prepare(m_tail, out m_tail);
			if (next == null)
			{
				continue;
			}
			using (next)
			{
				int rc;
				while ((rc = raw.sqlite3_step(next)) == raw.SQLITE_ROW)
				{
				}
				if (rc != raw.SQLITE_DONE)
				{
					Check(rc);
				}
			}
		}
	}

	private void Check(int rc)
	{
		if (rc != raw.SQLITE_OK)
		{
			throw new SqliteException(raw.sqlite3_errmsg(m_db.Handle).utf8_to_string(), rc);
		}
	}
}
