/*
 * Defines a table by its column and index descriptions and uses them to build and run SQLite
 * statements against that table, and to turn query rows back into values. A table's name, columns
 * and optional indices are fixed at construction; CreateTable, the two ImportTable overloads and
 * the finders all generate their SQL text from those same lists. Each row-reading method takes a
 * mapping function from SQLiteQuery to T and hands it to SQLiteUtil.Find, so T is just whatever
 * the caller builds per row. The static Get helpers give typed reads from a query row that return
 * a default instead of failing when the value is NULL or has an unexpected type.
 */
using Belrador.System.Exception;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Belrador.System;

public class SQLiteTableUtil<T> {

    /// <summary> データ型 </summary>
    public enum ColType {
        /// <summary> 文字列型 </summary>
        Text,
        /// <summary> 整数型 </summary>
        Integer,
        /// <summary> 小数型 </summary>
        Double,
        /// <summary> バイト列型 </summary>
        Blob,
        /// <summary> データ型指定無し </summary>
        None,
    }

    /// <summary> カラム情報 </summary>
    public class ColumnInfo {
        /// <summary> カラム名 </summary>
        public string Name;
        /// <summary> カラムの型。ColType.Integer、ColType.Double、ColType.Text </summary>
        public ColType ColumnType;
        /// <summary> 主キーになっているかどうか </summary>
        public bool IsPrimaryKey;
        /// <summary> AUTO_INCREMENT属性になっているかどうか。主キーかつデータ型がColType.Integerの時のみ可能 </summary>
        public bool IsAutoIncrement;

        /// <summary>
        /// Routing ToString through ToColumnDeclaration is what lets CreateTable turn the column
        /// list into declarations with a generic string conversion.
        /// </summary>
        public override string ToString() {
            return ToColumnDeclaration();
        }

        /// <summary> CREATE文で使用する表記法でColumnInfoの情報を文字列化 </summary>
        /// <returns></returns>
        public string ToColumnDeclaration() {
            // Auto-increment is accepted only on an INTEGER primary key; any other combination
            // throws. Example: Name "id", Integer, primary key, auto-increment gives "id INTEGER
            // PRIMARY KEY AUTOINCREMENT ", and a plain TEXT column "name" gives "name TEXT "; both
            // keep a trailing space.
            if (IsAutoIncrement) {
                if (ColumnType == ColType.Integer && IsPrimaryKey) {
                    // SQLiteでは、AutoIncrement属性の変更・外部からの設定は出来ないらしく、AutoIncrement指定する場合は
                    // PRIMARY KEY AUTOINCREMENT
                    // といった専用の指定をするらしい
                    // from http://www.sqlite.org/lang_createtable.html
                    return string.Format("{0} {1} PRIMARY KEY AUTOINCREMENT ", Name, GetTypeName(ColumnType));
                } else {
                    // AUTOINCREMENTで主キーになるのは型がINTEGERの時だけ？
                    throw new System.NotSupportedException("AutoIncrement の PrimaryKey かつ Integer型 のカラムにのみ適用可能です");
                }
            } else {
                return string.Format("{0} {1} ", Name, GetTypeName(ColumnType));
            }
        }

        /// <summary>
        /// Maps each ColType to the SQLite type keyword; Double becomes REAL, and an enum value
        /// outside the five named members throws.
        /// </summary>
        private string GetTypeName(ColType t) {
            switch (t) {
            case ColType.Integer:
                return "INTEGER";
            case ColType.Text:
                return "TEXT";
            case ColType.Double:
                return "REAL";
            case ColType.Blob:
                return "BLOB";
            case ColType.None:
                return "NONE";
            default:
                throw new ApplicationError("DBがサポートしていない型です t=" + t);
            }
        }
    }

    /// <summary>
    /// Defaults describe a non-unique index over no columns, so callers are expected to fill
    /// Columns before CreateTable uses it.
    /// </summary>
    public class IndexInfo {
        public bool IsUnique = false;
        public string[] Columns = new string[0];
    }

    /// <summary> bool値をSQLiteで保存する際に使用する整数値に変更する </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static int BoolToInt(bool source) { return source ? 1 : 0; }

    /// <summary>
    /// SQLiteQueryからboolean値を取得
    /// </summary>
    /// <param name="qr"></param>
    /// <param name="colName"></param>
    /// <returns></returns>
    public static bool GetBoolean(SQLiteQuery qr, string colName) {
        // The order of checks decides the result: NULL gives false, a non-INTEGER value logs a
        // warning and gives false, and any nonzero integer is true, so a stored 2 reads as true.
        if(qr.IsNULL(colName)) { return false; }

        if(qr.GetFieldType(colName) != SQLiteQuery.INTEGER) {
            Debug.LogWarning(string.Format("SQLite column `{0}` expected field type INTEGER({1}) but `{2}`",
                colName, SQLiteQuery.INTEGER, qr.GetFieldType(colName)));
            return false;
        }

        return qr.GetInteger(colName) == 0 ? false : true;
    }
    
    /// <summary> SQLiteQueryから文字列値を取得 </summary>
    /// <param name="qr"></param>
    /// <param name="colName"></param>
    /// <returns></returns>
    public static string GetString(SQLiteQuery qr, string colName) {
        // Unlike the other getters this one does no type check, so it hands whatever the query
        // returns as a string for any non-NULL value.
        if(qr.IsNULL(colName)) { return null; }
        return qr.GetString(colName);
    }

    public static int GetInteger(SQLiteQuery qr, string colName) {

        // NULL and non-INTEGER values both come back as 0, so a caller cannot tell a stored zero
        // from a missing or mistyped value.
        if(qr.IsNULL(colName)) { return 0; }

        if(qr.GetFieldType(colName) != SQLiteQuery.INTEGER) {
            Debug.LogWarning(string.Format("SQLite column `{0}` expected field type INTEGER({1}) but `{2}`, so return 0.",
                colName, SQLiteQuery.INTEGER, qr.GetFieldType(colName)));
            return 0;
        }
        return qr.GetInteger(colName);
    }

    public static double GetDouble(SQLiteQuery qr, string colName) {

        // Same fallback rule as GetInteger: NULL or a non-DOUBLE value yields 0.
        if(qr.IsNULL(colName)) { return 0; }

        if(qr.GetFieldType(colName) != SQLiteQuery.DOUBLE) {
            Debug.LogWarning(string.Format("SQLite column `{0}` expected field type FLOAT but `{1}`, so return 0.",
                colName, qr.GetFieldType(colName)));
            return 0;
        }

        return qr.GetDouble(colName);
    }
    
    /// <summary> バイト列の取得 </summary>
    public static byte[] GetByte(SQLiteQuery qr, string colName) {
        
        // Returns null both for NULL and for a non-BLOB value, the latter with a warning.
        if (qr.IsNULL(colName)) { return null; }

        if (qr.GetFieldType(colName) != SQLiteQuery.BLOB) {
            Debug.LogWarning(string.Format("SQLite column `{0}` expected field type BLOB but `{1}`, so return null.",
                colName, qr.GetFieldType(colName)));
            return null;
        }

        return qr.GetBlob(colName);
    }

    

    private string m_tableName;
    private List<ColumnInfo> m_columns;
    /// <summary>
    /// May be null; CreateTable then creates no indices.
    /// </summary>
    private List<IndexInfo> m_indices;

    public string TableName { get { return m_tableName; } }

    /// <param name="tableName">テーブル名</param>
    /// <param name="cols">カラム一覧</param>
    public SQLiteTableUtil(string tableName, List<ColumnInfo> cols, List<IndexInfo> indices = null) {
        m_tableName = tableName;
        m_columns = cols;
        m_indices = indices;
    }

    /// <summary>
    /// テーブルとカラムを作成する
    /// </summary>
    public void CreateTable() {
        DebugCommon.Trace("Create Table : " + m_tableName);
        
        // AUTOINCREMENTのカラムが登録されているか
        var autoIncEnabled = m_columns.Exists(c => c.IsAutoIncrement);
        // 主キーカラム一覧
        var primaryKeyCols = (from c in m_columns where c.IsPrimaryKey select c.Name).ToArray();
        // Auto-increment is detected on any column, while the primary-key list is collected
        // separately to build the composite key clause below.
        if(autoIncEnabled && primaryKeyCols.Length > 2) { throw new NotSupportedException("AutoIncrement使用時は主キーは1つのみ"); }
        
        var sql = new StringBuilder(256);
        sql.Append("CREATE TABLE IF NOT EXISTS " + m_tableName + " (");
        sql.Append(m_columns.ToArray().ToStrings().Join(","));

        // The auto-increment column's declaration already carries PRIMARY KEY, and SQLite rejects
        // a table that declares its primary key twice, so the table-level key clause is left out
        // here.
        if(autoIncEnabled) {
            // AUTOINCREMENTを有効にするなら、主キー指定しないで、カラムはセミコロンで終了
            sql.Append(");");
        } else {
            // Example: columns id INTEGER and name TEXT with id as key give "CREATE TABLE IF NOT
            // EXISTS items (id INTEGER ,name TEXT , PRIMARY KEY (id));".
            sql.Append(", PRIMARY KEY (");
            sql.Append(primaryKeyCols.ToStrings().Join(","));
            sql.Append("));");
        }

        DebugCommon.Trace("sql: " + sql.ToString());

        SQLiteUtil.Execute(sql.ToString());

        // All index statements are concatenated and passed in one Execute call. Example: unique
        // index on a and b of table items gives "CREATE UNIQUE INDEX IF NOT EXISTS index_items_a_b
        // ON items(a,b);"; a non-unique one has two spaces after CREATE.
        if (m_indices != null) {
            var sql2 = new StringBuilder(200);
            foreach (var index in m_indices) {
                sql2.Append("CREATE ");
                if (index.IsUnique) { sql2.Append("UNIQUE"); }
                sql2.Append(" INDEX IF NOT EXISTS ");
                sql2.Append("index_" + m_tableName + "_" + index.Columns.Join("_"));
                sql2.Append(" ON ");
                sql2.Append(m_tableName);
                sql2.Append("(" + index.Columns.Join(",") + ");\n");
            }
            DebugCommon.Trace("sql2: " + sql2.ToString());
            SQLiteUtil.Execute(sql2.ToString());
        }
    }

    public void DropTable() {
        var sql = string.Format("DROP TABLE IF EXISTS {0};", m_tableName);
        SQLiteUtil.Execute(sql);
    }

    public bool IsTableExists() {
        // The table name is bound as a parameter here, so the check matches the name exactly as
        // stored in sqlite_master.
        return SQLiteUtil.IsExists("SELECT name FROM sqlite_master WHERE type = 'table' AND name = ?", new object[] { m_tableName });
    }

    public void DeleteAll() {
        var sql = string.Format("DELETE FROM {0}", m_tableName);
        SQLiteUtil.Execute(sql);
    }

    /// <summary>
    /// T型配列データをインポートする
    /// </summary>
    /// <param name="masterData">変換元のリスト</param>
    /// <param name="mapFunc">SQLiteへの変換方法を指定する関数</param>
    /// <param name="progressFunc">インポート中に進捗を表示する関数</param>
    public void ImportTable(T[] masterData, Func<T, object[]> mapFunc, Action<float> progressFunc = null, bool isDebug = false) {
        DebugCommon.Trace("Import Table(1) : " + m_tableName);
        
        if(masterData == null) { DebugCommon.Trace("*** masterData is null!"); return; }

        int total = masterData.Length;
        int count = 0;
        // All inserts run inside one transaction on the db handle given to the callback; COMMIT is
        // only reached after every row has been executed, so an exception from a row leaves the
        // lambda before it.
        SQLiteUtil.OpenDB((db) => {
            SQLiteUtil.Execute(db, "BEGIN TRANSACTION");

            // For an empty array total is 0, and 1f/0 is positive infinity rather than an
            // exception; it is never used because the loop body doesn't run.
            float progressUnitRate = 1f / total;

            foreach (var item in masterData) {
                count++;
                // Progress is reported every 100 rows and once more at the end. Example: with 250
                // rows the callback sees 0.4, 0.8 and then 1.0.
                if( count % 100 == 0 ) {
                    DebugCommon.Trace(string.Format("  import progress : {0}/{1}", count, total));
                    if (progressFunc != null) { progressFunc(count * progressUnitRate); }
                }

                var sql = new StringBuilder(256);
                // INSERT OR REPLACE means a row whose primary or unique key matches an existing
                // row replaces it instead of failing.
                sql.Append("INSERT OR REPLACE INTO " + m_tableName + " (");
                // Auto-increment columns are left out so SQLite assigns them; mapFunc must return
                // values in the order of the remaining columns in m_columns, because the ?
                // placeholders bind by position.
                var cols = m_columns
                    .Where(c => !c.IsAutoIncrement)
                    .ToArray();

                sql.Append(cols.Convert(c => c.Name).Join(","));
                sql.Append(") VALUES (");
                sql.Append(Extensions.Repeat("?", cols.Length).Join(","));
                sql.Append(");");

                var args = mapFunc(item);

                if (isDebug) {
                    Debug.Log("SQL statement: " + sql.ToString());
                    Debug.Log("SQL params: " + args.ToStrings().Join(","));
                }

                SQLiteUtil.Execute(db, sql.ToString(), args);
            }

            SQLiteUtil.Execute(db, "COMMIT TRANSACTION");
        });
        if (progressFunc != null) { progressFunc(1.0f); }
    }

    /// <summary>
    /// 配列データをインポートする
    /// </summary>
    /// <param name="mapFunc">SQLiteへの変換方法を指定する関数</param>
    public void ImportTable(Func<object[]> mapFunc) {
        DebugCommon.Trace("Import Table(2) : " + m_tableName);
        var sql = new StringBuilder(256);
        sql.Append("INSERT OR REPLACE INTO " + m_tableName + " (");
        // This overload inserts a single row and lists every column, including any auto-increment
        // one, so mapFunc must return one value per column in m_columns order.
        sql.Append(m_columns.ToArray().Convert(c => c.Name).Join(","));
        sql.Append(") VALUES (");
        sql.Append(m_columns.ToArray().Convert(c=>"?").Join(","));
        sql.Append(");");

        SQLiteUtil.Execute(sql.ToString(), mapFunc());
    }

    /// <summary>
    /// COLUMN名"code"とマッチしたものをテーブルから抽出する
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public T[] FindByCode(string code, Func<SQLiteQuery, T> mapFunc) {
        return FindByCode(code, "code", mapFunc);
    }
    
    /// <summary>
    /// 指定した列名と値でマスターを探す
    /// </summary>
    /// <param name="code">マッチ対象の文字列</param>
    /// <param name="codeColumnName">列名</param>
    /// <param name="mapFunc"></param>
    /// <returns></returns>
    public T[] FindByCode(string code, string codeColumnName, Func<SQLiteQuery, T> mapFunc) {
        // Null and empty codes are rejected before any query runs.
        if (code == null) { throw new ArgumentNullException("code", "codeがNullです"); }
        if (code.Length == 0) { throw new ArgumentException("codeが空(\"\")です "); }
        
        // The table and column names are placed into the SQL text, while the code value is bound
        // as a parameter.
        var sql = string.Format("SELECT * FROM {0} WHERE {1} = ?;", m_tableName, codeColumnName);
        var query = SQLiteUtil.Find<T>(sql.ToString(), new object[] { code }, mapFunc);
        var results = query.ToArray();
        // An empty result throws MasterRecordNotFoundError, so callers either get at least one row
        // or an exception.
        if(results.Length == 0) {
            throw new MasterRecordNotFoundError(code);
        }
        return results;
    }

    public T[] FindByCodeWithinTerms(string code, string codeColumnName, Func<SQLiteQuery, T> mapFunc, bool wday=false, bool period=false, bool timeSlot=false) {
        
        // セーブデータと同じシチュエーションにするため、調査時刻は固定する
        var now = ServerDate.Now;

        // The same validation and not-found rule as FindByCode apply; each enabled flag appends
        // one more AND condition, all evaluated against the single captured time.
        if (code == null) { throw new ArgumentNullException("code", "codeがNullです"); }
        if (code.Length == 0) { throw new ArgumentException("codeが空(\"\")です "); }
        
        var sbSql = string.Format("SELECT * FROM {0} WHERE {1} = ?", m_tableName, codeColumnName);

        // 曜日で絞る
        if(wday) {
            // DayOfWeek is cast to its .NET number, Sunday being 0, so on a Wednesday this appends
            // " AND wday = 3".
            sbSql += string.Format(" AND wday = {0}", (int)now.DayOfWeek);
        }

        // 期間で絞る
        if(period) {
            // Start is inclusive and end exclusive, with the timestamps compared as text.
            sbSql += string.Format(" AND period_start_at <= '{0}' AND period_end_at > '{0}'", now.ToISO8601());
        }

        // 時間帯で絞る
        if (timeSlot) {
            // Same half-open rule on the hour, so a slot with start 9 and end 18 is meant to
            // include 14 but not 18.
            sbSql += string.Format(" AND time_slot_start_hour <= '{0}' AND time_slot_end_hour > '{0}'", now.Hour);
        }

        // 末尾にセミコロンを付けて完成
        sbSql += ";";

        // SQL実行
        var query = SQLiteUtil.Find<T>(sbSql.ToString(), new object[] { code }, mapFunc);
        var results = query.ToArray();

        if(results.Length == 0) {
            throw new MasterRecordNotFoundError(code);
        }

        return results;
    }

    /// <summary>
    /// テーブル内の全行をセレクトする。
    /// テーブル内の行が多い場合は、重いかもしれない
    /// </summary>
    /// <param name="mapFunc"></param>
    /// <returns></returns>
    public T[] All(Func<SQLiteQuery, T> mapFunc) {
        // Unlike the finders, an empty table returns an empty array rather than throwing.
        var sql = string.Format("SELECT * FROM {0};", m_tableName);
        var query = SQLiteUtil.Find<T>(sql.ToString(), null, mapFunc);
        var results = query.ToArray();
        return results;
    }

    /// <summary>
    /// テーブル内の全行をLTSV形式文字列に変換して返す
    /// </summary>
    /// <returns></returns>
    public string[] ToLTSV() {
        var sql = string.Format("SELECT * FROM {0};", m_tableName);
        // Each row becomes one line that starts with "table:<name>" and then has a key:value field
        // per column, separated by tabs. Example: "table:items\tid:1\tname:<NULL>".
        var enumerable = SQLiteUtil.Find<string>(sql.ToString(), null, qr => {
            var list = new List<string>();
            list.Add("table:{0}".FormatWith(m_tableName));
            foreach (var key in qr.Names) {
                if (qr.IsNULL(key)) {
                    list.Add("{0}:<NULL>".FormatWith(key)); continue;
                }
                // NULL and BLOB values are written as placeholders rather than their contents;
                // types other than INTEGER, DOUBLE and BLOB are read through GetString.
                switch(qr.GetFieldType(key)) {
                case SQLiteQuery.INTEGER:
                    list.Add("{0}:{1}".FormatWith(key, qr.GetInteger(key))); break;
                case SQLiteQuery.DOUBLE:
                    list.Add("{0}:{1}".FormatWith(key, qr.GetDouble(key))); break;
                case SQLiteQuery.BLOB:
                    list.Add("{0}:<BLOB>".FormatWith(key)); break;
                default:
                    list.Add("{0}:{1}".FormatWith(key, qr.GetString(key))); break;
                }
            }
            return list.ToArray().Join("\t");
        });
        return enumerable.ToArray();
    }
}
