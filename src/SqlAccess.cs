using System;
using System.Data;

/// <summary>
/// A connection to the resource catalogue's MySQL database (used by the NewBehaviourScript test).
/// Belongs to a later issue.
/// </summary>
public class SqlAccess
{
    public SqlAccess()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// SELECT the columns FROM the table WHERE whereColumns[i] operations[i] values[i] (joined by
    /// AND).
    /// </summary>
    public DataSet SelectWhere(string tableName, string[] columns, string[] whereColumns, string[] operations, string[] values)
    {
        throw new NotImplementedException();
    }

    public void Close()
    {
        throw new NotImplementedException();
    }
}
