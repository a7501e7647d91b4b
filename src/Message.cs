using UnityEngine;
using System;  // 需要引入System命名空间

/// <summary>
/// Both fields start null, so set action before invoking it.
/// </summary>
public class Message
{
    public Action<object> action;
    public object param;  // 使用 object 类型来接收任何类型的参数

    // 构造函数
    public Message()
    {
    }
}
