using System;
using System.Data;
using MySql.Data.MySqlClient;

/// <summary>
/// A connection to the resource catalogue's MySQL database (used by the NewBehaviourScript test).
/// </summary>
public class SqlAccess
{
    /// <summary>
    /// The catalogue's MySQL server: a setting that points at this machine.
    /// </summary>
    public static string ConnectionString = "Server=localhost;Port=3306;Database=bot_cms;Uid=root;Pwd=;";

    private readonly MySqlConnection mConnection;

    public SqlAccess()
    {
        mConnection = new MySqlConnection(ConnectionString);
        mConnection.Open();
    }

    /// <summary>
    /// SELECT the columns FROM the table WHERE whereColumns[i] operations[i] values[i] (joined by
    /// AND); the values go in as parameters.
    /// </summary>
    public DataSet SelectWhere(string tableName, string[] columns, string[] whereColumns, string[] operations, string[] values)
    {
        using (MySqlCommand cmd = mConnection.CreateCommand())
        {
            string[] conditions = new string[whereColumns.Length];
            for (int i = 0; i < whereColumns.Length; i++)
            {
                conditions[i] = whereColumns[i] + " " + operations[i] + " @p" + i;
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            }
            cmd.CommandText = "SELECT " + string.Join(", ", columns) + " FROM " + tableName
                + (conditions.Length > 0 ? " WHERE " + string.Join(" AND ", conditions) : string.Empty);
            DataSet ds = new DataSet();
            new MySqlDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }

    public void Close()
    {
        mConnection.Close();
    }
}
