/// <summary>
/// 为了让C#类能够找到对应的sqlite表和字段名，需要挂上一些attribute
/// 表名称attribute：DbTable
/// 字段名称attribute：ColumnName
///  其他attribute：PrimaryKey NotNull Ignore
/// </summary>
[DbTable("test_data")]
public class TestInfo
{
    /// <summary>
    /// CreateTable declares this column as INTEGER PRIMARY KEY.
    /// </summary>
    [PrimaryKey]
    public int id;

    /// <summary>
    /// 如果属性名和表的列名不一样，则要挂上ColumnName的属性
    /// </summary>
    [ColumnName("test_column")]
    [NotNull]
    public string name;
    /// <summary>
    /// Stored as the text "True" or "False".
    /// </summary>
    public bool married;
    public int  age;

    /// <summary>
    /// Left out of every query, so after a read it stays 0.
    /// </summary>
    [Ignore]
    public int  sex;
    public UniConfig.Platform platform;

    public override string ToString()
    {
        return "TestInfo : {id:" + id + ", name:" + name + ", married:" + married + ", age:" + age + ", sex:" + sex + ", platform:" + platform;
    }
}
