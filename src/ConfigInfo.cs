/*
 * Row tagged config that stores one typeName/typeValue string pair per bot and uid.
 */
using UnityEngine;
using System;


[DbTable("config")]
public class ConfigInfo
{
    public int botId;
    public String uid;
    public String typeName;
    public String typeValue;
}
