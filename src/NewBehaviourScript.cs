/*
 * A Unity component whose Startxxx queries one table for resource version rows, copies each row's
 * fields into a resource-info object and logs every column value. Any exception is caught and its
 * message is kept in Error, which OnGUIx shows as a label once it is set.
 */
using System;
using UnityEngine;
using System.Data;
using System.Collections.Generic;

public class NewBehaviourScript : MonoBehaviour
{
    /// <summary>
    /// Null until Startxxx catches an exception; OnGUIx draws a label only when it is non-null.
    /// </summary>
    private string Error = null;
    void Start()
    {
        List<int> list= new List<int>();
        list.Add(14001);
        list.Add(14002);
    }
    void Startxxx()
	{
	    try
        {
            SqlAccess conn = new SqlAccess();
            jce.UniAvataResourceResponse resp = new jce.UniAvataResourceResponse();
            List<jce.UniAvataResourceCfg> list = new List<jce.UniAvataResourceCfg>();
            List<jce.ResourceFileInfo> streamList = new List<jce.ResourceFileInfo>();
            jce.BotAvaConf cfg = new jce.BotAvaConf();
            resp.ret = 0;
            resp.cfgList = list;
            // The condition arrays line up by index: botId = 14001, versionId = 15, platform = 1.
            DataSet ds = conn.SelectWhere("bot_cms_version_info",
                new string[] { "description", "digest", "forceUpdate", "lastUpdateTime", "sourceName", "versionId", "size", "uniAvaVer", "sourceUrl" },
                new string[] { "botId", "versionId", "platform" }, new string[] { "=", "=", "=" }, new string[] { "14001", "15", "1" });
            if (ds != null)
            {
                DataTable dt = ds.Tables[0];
                // Created once outside the loop, so each row overwrites it and it ends up holding
                // the last row's values.
                jce.ResourceFileInfo sinfo1 = new jce.ResourceFileInfo();
                foreach (DataRow rol in dt.Rows)
                {
                    sinfo1.desc = (string)rol["description"];
                    sinfo1.digest = (string)rol["digest"];
                    // Direct casts throw if a column holds DBNull or another type; the catch below
                    // records that message.
                    sinfo1.forceUpdate = (int)rol["forceUpdate"];
                    sinfo1.name = (string)rol["sourceName"];
                    sinfo1.resourceVersion = (int)rol["versionId"];
                    sinfo1.size = (int)rol["size"];
                    sinfo1.type = 1;
                    sinfo1.url = (string)rol["sourceUrl"];
                    foreach(DataColumn col in dt.Columns)
                    {
                        Debug.Log(col.ColumnName+"-->" +rol[col]);
                    }
                }
            }
            conn.Close();
        }
        catch (Exception e)
        {
            Error = e.Message;
            Debug.Log(Error);
        }
	}
    void OnGUIx()
    {
        if (Error != null)
            GUILayout.Label(Error);
    }
}
