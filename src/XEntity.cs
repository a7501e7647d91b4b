/*
 * Defines attributes that describe how a class maps to a database table. DbTable sets the table
 * name and carries a Version number. Ignore, ColumnName, PrimaryKey and NotNull go on fields or
 * properties to skip a member, rename its column, or mark it as key or non-null. Their bool
 * properties start false unless they are set where the attribute is applied, for example
 * [PrimaryKey(PK = true)].
 */
using System;

/// <summary>
/// 定义一个数据库表
/// 默认情况下表名为类名
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class DbTable : Attribute
{
    public DbTable(string name)
    {
        this.Name = name;

    }
    public string Name { get; set; }

    /// <summary>
    /// Version is set only through a named argument, such as [DbTable("t", Version = 2)], and is 0
    /// otherwise.
    /// </summary>
    public int Version { get; set; }

}

/// <summary>
/// 非数据表列
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class Ignore : Attribute
{
    public Ignore()
    {
    }

    public bool IsIgnore { get; set; }
}

/// <summary>
/// 定义列名
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class ColumnName : Attribute
{
    public ColumnName(string name)
    {
        this.Name = name;
    }

    public string Name { get; set; }
}

/// <summary>
/// 是否为主键
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class PrimaryKey : Attribute
{
    public PrimaryKey()
    {
    }

    public bool PK { get; set; }
}

/// <summary>
/// 是否非空
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class NotNull : Attribute
{
    public NotNull()
    {
    }

    public bool IsNotNull { get; set; }
}
