/*
 * Maps C# classes to SQLite tables by reflection. A DbTable attribute gives the table name, and
 * each public field becomes a column unless it is marked Ignore; ColumnName, PrimaryKey and
 * NotNull change how that column is defined. Each operation builds its SQL as a string and passes
 * it to ExecuteQuery, which replaces the single shared command and reader. A reader returned by
 * one call is therefore disposed on the next call, so its rows must be read before another method
 * runs. Save, Insert, Update and Delete return -1 when PelneTroBridge reports the wallpaper
 * process; otherwise they return RecordsAffected, or 0 when the query failed.
 */
using Mono.Data.Sqlite;
using System;
using System.Data;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using Object = System.Object;
using System.Linq;
using System.Reflection;


/// <summary>
/// 数据库帮助类
/// </summary>
public class DbHandler
{

    private const string TAG = "DbHandler ";
    /// <summary>
    /// Supplied by the caller; this class never opens or closes it.
    /// </summary>
    private SqliteConnection m_DbConnection;
    /// <summary>
    /// Only the most recent command is kept; ExecuteQuery disposes it before creating the next one.
    /// </summary>
    private SqliteCommand m_DbCommand;
    /// <summary>
    /// Shared by every method. Results read from it are valid only until the next ExecuteQuery
    /// call.
    /// </summary>
    private SqliteDataReader m_DataReader;
    /// <summary>
    /// Keys are Type.FullName strings, except that every enum shares the "System.Enum" key. Types
    /// not listed, such as float or Nullable types, have no mapping.
    /// </summary>
    private readonly Dictionary<string, string> m_DbTypeMap = new Dictionary<string, string>();

    public DbHandler(SqliteConnection sqliteConnection)
    {
        m_DbConnection = sqliteConnection;

        m_DbTypeMap.Add("System.Int64", "INTEGER");
        m_DbTypeMap.Add("System.Int32", "INTEGER");
        m_DbTypeMap.Add("System.Int16", "INTEGER");
        m_DbTypeMap.Add("System.Decimal", "REAL");
        m_DbTypeMap.Add("System.DateTime", "TEXT");
        m_DbTypeMap.Add("System.Boolean", "TEXT");
        m_DbTypeMap.Add("System.Binary", "BLOB");
        m_DbTypeMap.Add("System.Double", "REAL");
        m_DbTypeMap.Add("System.Byte", "INTEGER");
        m_DbTypeMap.Add("System.String", "TEXT");
        m_DbTypeMap.Add("System.Enum", "INTEGER");
    }

    /// <summary>
    /// Creates the table for T. If the table already exists, it instead adds columns for fields
    /// missing from the table's stored CREATE statement. Columns are only ever added, never removed
    /// or changed.
    /// </summary>
    public void CreateTable<T>()
    {
        var type = typeof (T);
        LogUtils.i(TAG, "CreateTable called. type:" + type);

        // Without a DbTable attribute the method only logs and returns.
        var table = type.GetCustomAttributes(typeof (DbTable), true).FirstOrDefault() as DbTable;
        if (table == null)
        {
            LogUtils.e(TAG, "type " + type + " has no TableName attribute. did you missing to declare it ?");
            return;
        }

        var tableBuilder = new StringBuilder();
        tableBuilder.Append("CREATE TABLE IF NOT EXISTS ").Append(table.Name).Append("( ");

        var alertTableBuilder = new StringBuilder();
        alertTableBuilder.Append("ALTER TABLE ").Append(table.Name).Append(" ADD COLUMN ");

        bool exist = false;
        HashSet<string> hashSet = null;
        // An existing table has a row in sqlite_master whose sql column holds its CREATE
        // statement, including columns added later.
        m_DataReader = ExecuteQuery("SELECT sql FROM sqlite_master WHERE name='" + table.Name + "'");
        if (m_DataReader != null && m_DataReader.HasRows)
        {
            LogUtils.i(TAG, "table[" + table.Name + "] already exsit.");
            exist = true;
            // Only the first matching row is read.
            m_DataReader.Read();
            string createScript = (string)m_DataReader["sql"];
            LogUtils.i(TAG, "old sql: " + createScript);

            // Takes the text between the first '(' and the last ')' and splits it at commas. For
            // example, "CREATE TABLE t( id INTEGER PRIMARY KEY ,test_column TEXT NOT NULL)" gives
            // " id INTEGER PRIMARY KEY " and "test_column TEXT NOT NULL", whose first words are id
            // and test_column.
            string[] fields = createScript.Substring(createScript.IndexOf('(') + 1, (createScript.LastIndexOf(')') - createScript.IndexOf('(') - 1)).Split(',');
            hashSet = new HashSet<string>();
            foreach (var f in fields)
            {
                string fName = f.Trim();
                // The name ends at the first space; a column created with no type has none.
                hashSet.Add(fName.Split(' ')[0]);
            }
        }

        // GetFields returns public fields only, so properties never become columns.
        var fields1 = type.GetFields();
        var fieldBuilder = new StringBuilder();
        foreach (var field in fields1)
        {
            if (field.GetCustomAttributes(typeof (Ignore), true).FirstOrDefault() is Ignore)
            {
                //ignore column.
                continue;
            }

            ColumnName columnInfo = field.GetCustomAttributes(typeof (ColumnName), true).FirstOrDefault() as ColumnName;
            string columnName;
            if (columnInfo != null)
            {
                columnName = columnInfo.Name;
            }
            else
            {
                columnName = field.Name;
            }
            // Columns that already exist are skipped, so fieldBuilder ends up holding only new
            // columns.
            if (exist && hashSet != null && hashSet.Contains(columnName))
            {
                continue;
            }
            fieldBuilder.Append(columnName);
            // GetSqliteType returns null for an unmapped type, and appending null adds nothing, so
            // that column gets no type.
            fieldBuilder.Append(" ").Append(GetSqliteType(field.FieldType));

            if(field.GetCustomAttributes(typeof(PrimaryKey),true).FirstOrDefault() is PrimaryKey)
            {
                fieldBuilder.Append(" PRIMARY KEY ");
            }
            if (field.GetCustomAttributes(typeof(NotNull), true).FirstOrDefault() is NotNull)
            {
                fieldBuilder.Append(" NOT NULL");
            }
            fieldBuilder.Append(",");
        }

        // Drops the trailing comma. When there are no new columns, the builder stays empty.
        if(fieldBuilder.Length > 0)
        {
            fieldBuilder.Remove(fieldBuilder.Length - 1, 1);
        }
        if(exist && fieldBuilder.Length == 0)
        {
            LogUtils.i(TAG, "CreateTable fnished. table exist and have no change. do nothing.");
        }else if(exist)
        {
            LogUtils.d(TAG, "--dddddddd-->" + fieldBuilder.ToString());
            // SQLite adds one column per ALTER TABLE statement, so each "name TYPE ..." piece gets
            // its own statement, for example "ALTER TABLE t ADD COLUMN age INTEGER".
            var w = fieldBuilder.ToString().Split(',');
            foreach(var ww in w)
            {
                ExecuteQuery(alertTableBuilder.ToString() + ww);
            }
            LogUtils.i(TAG, "AlterTable fnished.");
        }
        else
        {
            // With fields id (int, PrimaryKey) and name (string), this gives "CREATE TABLE IF NOT
            // EXISTS t( id INTEGER PRIMARY KEY ,name TEXT )".
            tableBuilder.Append(fieldBuilder).Append(" )");
            ExecuteQuery(tableBuilder.ToString());
            LogUtils.i(TAG, "CreateTable fnished.");
        }
    }

    public void DropTable<T>()
    {
        var type = typeof(T);
        LogUtils.i(TAG, "DropTable called. type:" + type);

        var table = type.GetCustomAttributes(typeof(DbTable), true).FirstOrDefault() as DbTable;
        if (table == null)
        {
            LogUtils.e(TAG, "type " + type + " has no TableName attribute. did you missing to declare it ?");
            return;
        }

        // There is no IF EXISTS, so dropping a missing table raises an error that ExecuteQuery
        // catches and logs.
        var exeInsertScript = "DROP TABLE " + table.Name;
        ExecuteQuery(exeInsertScript);
    }


    /// <summary>
    /// Plain INSERT. A row with an existing primary key makes the statement fail, which ends as a
    /// return of 0.
    /// </summary>
    public int Insert(Object t)
    {
        return Save(t, false);
    }

    /// <summary>
    /// INSERT OR REPLACE. On a key conflict, SQLite removes the old row and inserts this one.
    /// </summary>
    public int Save(Object t)
    {
        return Save(t, true);
    }

    /// <summary>
    /// Lists only non-null, non-ignored fields, so a null reference field falls back to the column
    /// default. Value-type fields are never null and are always written. Strings are quoted with
    /// each ' doubled; bool and DateTime are quoted via Convert.ToString; enums are written as
    /// their int value; other types use the invariant culture. For example, id=1 and name="O'Neil"
    /// on table t give "INSERT INTO t(id,name) VALUES(1,'O''Neil')".
    /// </summary>
    private int Save(Object t, bool canRelace)
    {
        bool inWallPaperProcess = PelneTroBridge.GetInstance().isWallPaperProcess();
        if (inWallPaperProcess)
        {
            LogUtils.i(TAG, "Save()--->is in wall paper process....");
            return -1;
        }
        var type = t.GetType();
        LogUtils.i(TAG, "Save called. type:" + type);

        var table = type.GetCustomAttributes(typeof (DbTable), true).FirstOrDefault() as DbTable;
        if(table == null)
        {
            LogUtils.e(TAG, "type " + type + " has no TableName attribute. did you missing to declare it ?");
            return -1;
        }

        var queryCondBuilder = new StringBuilder();
        if(canRelace)
        { 
            queryCondBuilder.Append("INSERT OR REPLACE INTO ");
        }
        else
        {
            queryCondBuilder.Append("INSERT INTO ");
        }

        queryCondBuilder.Append(table.Name).Append("(");
        var queryValuesBuilder = new StringBuilder();
        queryValuesBuilder.Append(" VALUES(");

        var fields = type.GetFields();
        foreach (var field in fields)
        {
            var obj = field.GetValue(t);
            if(obj == null)
            {
                continue;
            }

            if (field.GetCustomAttributes(typeof(Ignore), true).FirstOrDefault() is Ignore)
            {
                //ignore column.
                continue;
            }

            var customColumnName = field.GetCustomAttributes(typeof (ColumnName), true).FirstOrDefault() as ColumnName;
            if(customColumnName != null)
            {
                queryCondBuilder.Append(customColumnName.Name).Append(",");
            }
            else
            {
                queryCondBuilder.Append(field.Name).Append(",");
            }
            if(field.FieldType == typeof(string))
            {
                queryValuesBuilder.Append("'").Append(obj.ToString().Replace("'", "''")).Append("',");
            }
            else if(field.FieldType == typeof(bool) || field.FieldType == typeof(DateTime))
            {
                queryValuesBuilder.Append("'").Append(Convert.ToString(obj)).Append("',");
            }
            else if(field.FieldType.IsEnum)
            {
                queryValuesBuilder.Append((int)(obj)).Append(",");
            }
            else
            {
                // Numbers are written with the invariant culture, so a double keeps its '.'.
                queryValuesBuilder.Append(Convert.ToString(obj, CultureInfo.InvariantCulture)).Append(",");
            }
        }
        // Both removals drop the trailing comma before each list is closed.
        queryCondBuilder.Remove(queryCondBuilder.Length - 1, 1).Append(")");
        queryValuesBuilder.Remove(queryValuesBuilder.Length - 1, 1).Append(")");
        queryCondBuilder.Append(queryValuesBuilder);

        m_DataReader = ExecuteQuery(queryCondBuilder.ToString());
        LogUtils.i(TAG, "Save fnished.");

        if(m_DataReader != null)
        {
            // For a successful single-row insert this is 1.
            return m_DataReader.RecordsAffected;
        }
        return 0;
    }

    /// <summary>
    /// The SET list takes every non-null, non-ignored field of t, key fields included. Conditions
    /// are raw SQL fragments joined with AND. For example, Update(obj, "id=1") gives "UPDATE t SET
    /// id=1, name='x' WHERE id=1". With no conditions, no WHERE clause is added and every row is
    /// updated.
    /// </summary>
    public int Update(Object t, params string[] conditions)
    {
        bool inWallPaperProcess = PelneTroBridge.GetInstance().isWallPaperProcess();
        if (inWallPaperProcess)
        {
            LogUtils.i(TAG, "Update()--->is in wall paper process....");
            return -1;
        }
        var type = t.GetType();
        LogUtils.i(TAG, "Update called. type:" + type + ". conditions:" + conditions);

        var table = type.GetCustomAttributes(typeof (DbTable), true).FirstOrDefault() as DbTable;
        if(table == null)
        {
            LogUtils.e(TAG, "type " + type + " has no TableName attribute. did you missing to declare it ?");
            return -1;
        }

        var queryCondBuilder = new StringBuilder();
        queryCondBuilder.Append("UPDATE ").Append(table.Name).Append(" SET");

        queryCondBuilder = GetSubStatement(queryCondBuilder, t, type.GetFields(), ",");

        if(conditions != null && conditions.Length > 0)
        {
            queryCondBuilder.Append(" WHERE");
            var sep = " AND ";
            foreach(var cond in conditions)
            {
                queryCondBuilder.Append(" ").Append(cond).Append(sep);
            }
            // Removes the " AND " left after the last condition.
            queryCondBuilder.Remove(queryCondBuilder.Length - sep.Length, sep.Length);
        }
        m_DataReader = ExecuteQuery(queryCondBuilder.ToString());
        LogUtils.i(TAG, "Update fnished.");

        if(m_DataReader != null)
        {
            return m_DataReader.RecordsAffected;
        }
        return 0;
    }

    /// <summary>
    /// Returns every matching row mapped through GetSingleObject. Returns null, not an empty list,
    /// when nothing matches, when the query fails, or when T has no DbTable.
    /// </summary>
    public List<T> List<T>(params string[] conditions) where T : new()
    {
        var type = typeof (T);
        LogUtils.i(TAG, "List called. type:" + type);

        var table = type.GetCustomAttributes(typeof(DbTable), true).FirstOrDefault() as DbTable;
        if (table == null)
        {
            LogUtils.e(TAG, "type " + type + " has no TableName attribute. did you missing to declare it ?");
            return null;
        }

        var queryCondBuilder = new StringBuilder();
        queryCondBuilder.Append("SELECT * FROM ").Append(table.Name);
        if (conditions != null && conditions.Length > 0)
        {
            queryCondBuilder.Append(" WHERE");
            var sep = " AND ";
            foreach (var cond in conditions)
            {
                queryCondBuilder.Append(" ").Append(cond).Append(sep);
            }
            queryCondBuilder.Remove(queryCondBuilder.Length - sep.Length, sep.Length);
        }
        m_DataReader = ExecuteQuery(queryCondBuilder.ToString());

        if(m_DataReader == null || !m_DataReader.HasRows)
        {
            return null;
        }

        var list = new List<T>();

        while(m_DataReader.Read())
        {
            list.Add(GetSingleObject<T>(m_DataReader, type));
        }

        return list;
    }

    #region Misc
    /// <summary>
    /// 设置属性的值
    /// </summary>
    private void SetFieldValue(FieldInfo field, Object targetObj, Object value)
    {
        // A SQL NULL or DBNull sets the field to null, which leaves a value-type field at its
        // default. Any other value is converted to the field's type before it is set.
        Object real_value;
        if (value == null || value == System.DBNull.Value)
        {
            real_value = null;
        }
        else
        {
            // convert the sqlite value type to coutom type
            var field_type = field.FieldType;
            if (field_type.IsEnum)
            {
                //处理枚举类型
                if (value.GetType() == typeof(string))
                {
                    // An enum read back as text, for example "2", is parsed as Int32 before
                    // conversion.
                    real_value = Enum.ToObject(field_type, Int32.Parse((string)value));
                }
                else
                {
                    real_value = Enum.ToObject(field_type, value);
                }
            }
            else if (field_type.IsValueType && Nullable.GetUnderlyingType(field_type) != null)
            {
                //处理可空类型，纯粹是为了代码健壮性，数据库现在没有包含nullable类型的
                Type utype = Nullable.GetUnderlyingType(field_type);
                if (utype.IsEnum)
                {
                    real_value = Enum.ToObject(utype, value);
                }
                else
                {
                    real_value = value;
                }
            }
            else
            {
                // Converts SQLite's value to the field type. For example, a long from an INTEGER
                // column becomes an int, and the "True" text written by Save becomes true.
                real_value = Convert.ChangeType(value, field_type);
            }
        }

        field.SetValue(targetObj, real_value);
    }

    /// <summary>
    /// Returns the first row matching the AND-joined conditions, or default(T). With no conditions,
    /// the removal below cuts the five characters of "WHERE" instead of " AND ", which leaves a
    /// SELECT over the whole table.
    /// </summary>
    public T Select<T>(params string[] conditions) where T : new()
    {
        var type = typeof (T);
        LogUtils.i(TAG, "Select called. type:" + type);

        var table = type.GetCustomAttributes(typeof(DbTable), true).FirstOrDefault() as DbTable;
        if (table == null)
        {
            LogUtils.e(TAG, "type " + type + " has no TableName attribute. did you missing to declare it ?");
            return default(T);
        }
        
        var queryCondBuilder = new StringBuilder();
        queryCondBuilder.Append("SELECT * FROM " + table.Name + " WHERE");
        var sep = " AND ";
        foreach (var cond in conditions)
        {
            queryCondBuilder.Append(" ").Append(cond).Append(sep);
        }
        queryCondBuilder.Remove(queryCondBuilder.Length - sep.Length, sep.Length);
        m_DataReader = ExecuteQuery(queryCondBuilder.ToString());

        if (m_DataReader == null || !m_DataReader.HasRows)
        {
            return default(T);
        }

        // Only the first row is read; any further matches are ignored.
        m_DataReader.Read();
        return GetSingleObject<T>(m_DataReader, type);
    }

    /// <summary>
    /// Matches on every non-null, non-ignored field of t, compared with = and joined by AND.
    /// Value-type fields are never null, so they always count: an int left at 0 requires the column
    /// to be 0.
    /// </summary>
    public T Select<T>(T t) where T : new()
    {
        var type = typeof (T);
        LogUtils.i(TAG, "Select called. type:" + type);

        if (t == null)
        {
            LogUtils.e(TAG, "Select called but query parma is null! return default value.");
            return default(T);
        }

        var table = type.GetCustomAttributes(typeof (DbTable), true).FirstOrDefault() as DbTable;
        if(table == null)
        {
            LogUtils.e(TAG, "type " + type + " has no TableName attribute. did you missing to declare it ?");
            return default(T);
        }

        var queryCondBuilder = new StringBuilder();
        queryCondBuilder.Append("SELECT * FROM " + table.Name + " WHERE");

        queryCondBuilder = GetSubStatement(queryCondBuilder, t, type.GetFields(), " AND ");

        m_DataReader = ExecuteQuery(queryCondBuilder.ToString());

        if (m_DataReader == null || !m_DataReader.HasRows)
        {
            return default(T);
        }

        m_DataReader.Read();        
        return GetSingleObject<T>(m_DataReader, type);
    }

    /// <summary>
    /// Creates T through its parameterless constructor and fills each non-ignored field from its
    /// column. A missing column or a failed conversion is logged and leaves that field at its
    /// default, so the rest of the row is still read.
    /// </summary>
    private T GetSingleObject<T>(SqliteDataReader sqliteDataReader, Type type) where T : new()
    {
        T t = new T();

        FieldInfo[] fields = type.GetFields();
        foreach (var field in fields)
        {
            if (field.GetCustomAttributes(typeof(Ignore), true).FirstOrDefault() is Ignore)
            {
                //ignore column.
                continue;
            }

            string colName;

            var colInfo = field.GetCustomAttributes(typeof (ColumnName), true).FirstOrDefault() as ColumnName;
            if(colInfo != null)
            {
                colName = colInfo.Name;
            }
            else
            {
                colName = field.Name;
            }

            try
            {
                SetFieldValue(field, t, sqliteDataReader[colName]);
            }catch(Exception e)
            {
                LogUtils.e(TAG, "SetFieldValue exception. field name:" + colName + ", e:" + e.Message);
            }
        }

        return t;
    }

    /// <summary>
    /// Deletes rows equal to t on all its non-null, non-ignored fields, so value-type fields left
    /// at their defaults also restrict the match.
    /// </summary>
    public int Delete(Object t)
    {
        bool inWallPaperProcess = PelneTroBridge.GetInstance().isWallPaperProcess();
        if (inWallPaperProcess)
        {
            LogUtils.i(TAG, "Delete()--->is in wall paper process....");
            return -1;
        }
        var type = t.GetType();
        LogUtils.i(TAG, "Delete called. type:" + type);

        var table = type.GetCustomAttributes(typeof (DbTable), true).FirstOrDefault() as DbTable;
        if (table == null)
        {
            LogUtils.e(TAG, "type " + type + " has no TableName attribute. did you missing to declare it ?");
            return -1;
        }

        var queryCondBuilder = new StringBuilder();
        queryCondBuilder.Append("DELETE FROM " + table.Name + " WHERE");

        queryCondBuilder = GetSubStatement(queryCondBuilder, t, type.GetFields(), " AND ");

        m_DataReader = ExecuteQuery(queryCondBuilder.ToString());

        if(m_DataReader != null)
        {
            return m_DataReader.RecordsAffected;
        }
        return 0;
    }

    public int Delete<T>(params string[] conditions)
    {

        bool inWallPaperProcess = PelneTroBridge.GetInstance().isWallPaperProcess();
        if (inWallPaperProcess)
        {
            LogUtils.i(TAG, "Delete()--->is in wall paper process....");
            return -1;
        }
        var type = typeof (T);
        LogUtils.i(TAG, "Delete called. type:" + type + ". args:" + conditions);

        var table = type.GetCustomAttributes(typeof (DbTable), true).FirstOrDefault() as DbTable;
        if (table == null)
        {
            LogUtils.e(TAG, "type " + type + " has no TableName attribute. did you missing to declare it ?");
            // Unlike the other write methods, a type without DbTable returns 0 here, not -1.
            return 0;
        }

        var queryCondBuilder = new StringBuilder();
        queryCondBuilder.Append("DELETE FROM ").Append(table.Name);
        // With no conditions, no WHERE clause is added and every row of the table is deleted.
        if (conditions != null && conditions.Length > 0)
        {
            queryCondBuilder.Append(" WHERE");
            var sep = " AND ";
            foreach (var cond in conditions)
            {
                queryCondBuilder.Append(" ").Append(cond).Append(sep);
            }
            queryCondBuilder.Remove(queryCondBuilder.Length - sep.Length, sep.Length);
        }

        m_DataReader = ExecuteQuery(queryCondBuilder.ToString());

        if(m_DataReader != null)
        {
            return m_DataReader.RecordsAffected;
        }
        return 0;
    }

    /// <summary>
    /// execute query
    /// </summary>
    public SqliteDataReader ExecuteQuery(string queryString)
    {
        LogUtils.i(TAG, "ExecuteQuery >> queryString: " + queryString);
        // The previous call's reader and command are released here, so their statement does not
        // stay open and lock its table.
        m_DataReader?.Dispose();
        m_DbCommand?.Dispose();
        // ExecuteReader runs non-SELECT statements as well; their change count then appears in
        // RecordsAffected, which the write methods return.
        m_DbCommand = m_DbConnection.CreateCommand();
        m_DbCommand.CommandText = queryString;
        try
        {
            m_DataReader = m_DbCommand.ExecuteReader();
            LogUtils.i(TAG, "ExecuteQuery finished. " + "RecordsAffected:" + m_DataReader.RecordsAffected + ", HasRows:" + m_DataReader.HasRows);
            return m_DataReader;
        }catch(Exception e)
        {
            // Any failure, including SQL errors, becomes null, which callers treat as no rows or
            // as 0 rows affected.
            LogUtils.e(TAG, "ExecuteQuery exception. queryString:" + queryString + ". e:" + e.Message);
            return null;
        }
    }

    /// <summary>
    /// 属性类型转为sqlite类型
    /// </summary>
    public string GetSqliteType(Type type)
    {
        try
        {
            string key = string.Empty;
            if (type.IsEnum)
            {
                key = "System.Enum";
            }
            else
            {
                key = type.FullName;
            }
            // An unmapped type makes the dictionary lookup throw KeyNotFoundException, which is
            // caught, logged and turned into null.
            return m_DbTypeMap[key];
        }catch(Exception e)
        {
            LogUtils.e(TAG, "C# type:" + type + " has no mapping sqlite data type! " + e);
        }
        return null;
    }

    /// <summary>
    /// Appends " col=value" pairs joined by seperater and removes the last separator; if no field
    /// is written, the statement is left without a condition and fails.
    /// </summary>
    private StringBuilder GetSubStatement(StringBuilder queryString, Object t, FieldInfo[] fieldInfos, string seperater)
    {        
        foreach (var field in fieldInfos)
        {
            // Null values are skipped, so a null reference field is neither updated nor matched
            // on.
            var obj = field.GetValue(t);
            if (obj == null)
            {
                continue;
            }

            if (field.GetCustomAttributes(typeof(Ignore), true).FirstOrDefault() is Ignore)
            {
                //ignore column.
                continue;
            }

            var customColumnName = field.GetCustomAttributes(typeof (ColumnName), true).FirstOrDefault() as ColumnName;
            if (customColumnName != null)
            {
                queryString.Append(" ").Append(customColumnName.Name).Append("=");
            }
            else
            {
                queryString.Append(" ").Append(field.Name).Append("=");
            }

            if (field.FieldType == typeof(string))
            {
                queryString.Append("'").Append(obj.ToString().Replace("'", "''")).Append("'").Append(seperater);
            }
            else if (field.FieldType == typeof(bool) || field.FieldType == typeof(DateTime))
            {
                // Uses the same formatting as Save, so a stored "True" or date text is matched by
                // equal text.
                queryString.Append("'").Append(System.Convert.ToString(field.GetValue(t))).Append("'").Append(seperater);
            }
            else if (field.FieldType.IsEnum)
            {
                queryString.Append((int)field.GetValue(t)).Append(seperater);
            }
            else
            {
                queryString.Append(Convert.ToString(field.GetValue(t), CultureInfo.InvariantCulture)).Append(seperater);
            }
        }
        // The EndsWith check stops the removal from cutting into the statement when no field was
        // written.
        if (queryString.ToString().EndsWith(seperater))
        {
            queryString.Remove(queryString.Length - seperater.Length, seperater.Length);
        }
        return queryString;
    }
#endregion Misc
}
