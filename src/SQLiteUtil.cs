/*
 * Runs SQLite work against one shared connection to belrador.db, kept under the app's persistent
 * data path: one-shot statements, existence checks, transactions and lazy row reads. Every entry
 * point reaches the database through OpenDB or the dbConnection property. That property opens the
 * connection on first use and reuses it until CloseDB clears it. BindParams binds parameters by
 * position. The static constructor sets the EncryptedDataStore key before any member runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SQLiteUtil{
    static private string m_databasePath = null;
    /// <summary>
    /// The path is computed once and cached, and the setter always throws.
    /// </summary>
    public static string writableDatabase
    {
        get
        {
            if (m_databasePath == null)
            {
                m_databasePath = System.IO.Path.Combine(Application.persistentDataPath, "belrador.db");
            }
            return m_databasePath;
        }
        set
        {
            throw new System.InvalidOperationException("DBの参照先変更はEditor上でのみ有効");
        }
    }

    static SQLiteUtil()
    {
        EncryptedDataStore.key = EncryptKey.Instance.Key;
    }


    public static void Init()
    {
        OpenDB(db =>
        {
            Debug.Log("*** init SQLiteUtil : " + writableDatabase);
        });
    }

    public static void Execute(string sqlStatement, object[] bindings = null)
    {
        OpenDB(db => Execute(db, sqlStatement, bindings));
    }
    public static void Execute(SQLiteDB db, string sqlStatement, object[] bindings = null)
    {
        // Steps only once and ignores any row it returns, so it suits statements run for their
        // effect.
        var query = new SQLiteQuery(db, sqlStatement);
        BindParams(query, bindings);
        query.Step();
        query.Release();
    }

    public static void WithTransaction(Action<SQLiteDB> callback)
    {
        OpenDB(db =>
        {
            // Any exception from the callback or the commit is rethrown after rollback, so callers
            // see that the work failed.
            try
            {
                // BEGIN, the callback and COMMIT all use the same db connection, so the callback's
                // statements fall inside the transaction.
                Execute(db, "BEGIN TRANSACTION");
                Debug.Log("begin trans");
                callback(db);
                Execute(db, "COMMIT TRANSACTION");
                Debug.Log("commit");
            }
            catch
            {
                Debug.Log("rollback");
                Execute(db, "ROLLBACK");
                throw;
            }
        });
    }

    public static bool IsExists(string sqlStatement, object[] bindings = null)
    {
        bool isExists = false;
        OpenDB(db =>
        {
            var query = new SQLiteQuery(db, sqlStatement);
            BindParams(query, bindings);
            // True when the first Step yields a row. For example, a SELECT that matches zero rows
            // gives false.
            isExists = query.Step();
            query.Release();
        });
        return isExists;
    }
    public static bool IsNotExists(string sqlStatement, object[] bindings = null)
    {
        return !IsExists(sqlStatement, bindings);
    }

    //単発の入出力
    private static SQLiteDB m_dbConnection = null;
    private static SQLiteDB dbConnection
    {
        get
        {
            if (m_dbConnection == null)
            {
                m_dbConnection = new SQLiteDB();
                m_dbConnection.Open(SQLiteUtil.writableDatabase);
            }
            return m_dbConnection;
        }
    }


    public static void CloseDB()
    {
        if (m_dbConnection != null)
        {
            m_dbConnection.Close();
            // Clearing the field makes the next dbConnection access open a fresh connection.
            m_dbConnection = null;
        }
    }

    public static IEnumerable<T> Find<T>(string sqlStatement, object[] bindings, Func<SQLiteQuery, T> func)
    {
        // Lazy: nothing runs until enumeration, and the query is released when the loop ends or
        // the enumerator is disposed early.
        var qr = new SQLiteQuery(dbConnection, sqlStatement);
        BindParams(qr, bindings);
        try
        {
            while (qr.Step())
            {
                // func maps the current row to a record before the query steps on to the next row.
                var record = func(qr);
                yield return record;
            }
        }
        finally
        {
            qr.Release ();
        }
    }

    public static void OpenDB(Action<SQLiteDB> procedure)
    {
        // The procedure runs synchronously on the shared connection, so OpenDB returns only after
        // it finishes.
        procedure(dbConnection);
    }

    private static void BindParams(SQLiteQuery query, object[] bindings)
    {
        if (bindings != null) {
            for (var i = 0; i < bindings.Length; ++i)
            {
                var param_index = i + 1;   // クエリは1-origin
                // Int16, Int32 and Int64 all bind through the Int32 overload. Values of other
                // types, such as null or double, are not bound.
                if (bindings[i] is Int16 || bindings[i] is Int32 || bindings[i] is Int64)
                {
                    query.BindAt(Convert.ToInt32(bindings[i]), param_index);
                }
                else if (bindings[i] is string)
                {
                    query.BindAt((string)bindings[i], param_index);
                }
                else if (bindings[i] is byte[])
                {
                    query.BindAt((byte[])bindings[i], param_index);
                }
            }
        }
    }
}
