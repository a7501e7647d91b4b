/*
 * Requests resource config for a single robot by sending a one-entry list with an empty url and
 * this component as the callback. Success results are ignored; each failure shows a toast with the
 * error code and logs it.
 */
using System.Collections.Generic;
using Wup.Jce;
using UniNetWork;

using jce;

using UnityEngine;

public class CharacterUIManager : MonoBehaviour, INetWorkCallback
{
    private const string TAG = "xmk Unity----->CharacterUIManager ";

    /// <summary>
    /// Explicit implementation, reachable only through INetWorkCallback; the response is not used.
    /// </summary>
    void INetWorkCallback.OnSucceed(int seq, JceStruct request, JceStruct response)
    {
    }

    public void OnFailed(int seq, int errorCode, JceStruct request, JceStruct response)
    {
        PelneTroBridge.GetInstance().showToastLong("服务器返回错误！errorCode = " + errorCode);
        LogUtils.e(TAG, "UniAvataResourceResponse failed, errorCode = " + errorCode);
    }

    public void OnSucceed(int seq, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
    }

    public void OnFailed(int seq, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
        PelneTroBridge.GetInstance().showToastLong("服务器返回错误！errorCode = " + errorCode);
        LogUtils.e(TAG, "UniAvataResourceResponse failed, errorCode = " + errorCode);
    }

    /// <summary>
    /// Each call sends a new request; nothing here tracks or cancels earlier ones.
    /// </summary>
    public void SendRequest(int botId)
    {
        List<BotSettingInfo> botSettingInfoList = new List<BotSettingInfo>();
        botSettingInfoList.Add(new BotSettingInfo()
        {
            botId = botId,
            url = string.Empty,
        });
        GetUniAvataResourceEngine.GetSingleIntance().sendRequest(this, botSettingInfoList);
    }
}
