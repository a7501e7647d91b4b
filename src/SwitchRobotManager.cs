/*
 * Switches the current bot by sending a SetAvataUserInfoRequest that carries only lastUsedBotId.
 * On a zero-ret SetAvataUserInfoResponse it dispatches "on_switch_robot" with the returned user
 * info and then records that uid's new current bot in AvatarInfoCacheUtils. Failures and non-zero
 * ret are only logged, and no loading flag is raised or lowered. A single lazily created instance
 * is built with the same double-checked lock as the store manager.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using DG.Tweening;
using System.Timers;
using System.Security.Cryptography;
using Wup.Jce;

using UniNetWork;
using jce;

public class SwitchRobotManager : INetWorkCallback
{
    const string TAG = "abc Unity----->SwitchRobotManager ";
    private static SwitchRobotManager m_instance;
    private static object m_lockObj = new object();

    private SwitchRobotManager()
    {
    }

    public static SwitchRobotManager GetInstance()
    {
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new SwitchRobotManager();
                }
            }
        }
        return m_instance;
    }

    /// <summary>
    /// Explicit interface implementation; any reply that is not a SetAvataUserInfoResponse is
    /// ignored.
    /// </summary>
    void INetWorkCallback.OnSucceed(int seq, Wup.Jce.JceStruct request, Wup.Jce.JceStruct response)
    {
        if (response == null)
        {
            LogUtils.e(TAG, "response is null-->" + (response == null));
            return;
        }
        if (response is SetAvataUserInfoResponse)
        {
            LogUtils.d(TAG, "=======SetAvataUserInfoResponse=======");
            HandleSwitchResp(response);
        }
    }

    private void HandleSwitchResp(JceStruct resp)
    {
        SetAvataUserInfoResponse rsp = (SetAvataUserInfoResponse)resp;

        if (rsp == null)
        {
            LogUtils.i(TAG, "switch failed....");
            return;
        }

        // The event is raised before SetCurBotId updates the cache; keep this order in mind if a
        // listener reads the cache.
        if (rsp.ret == 0)
        {
            LogUtils.d(TAG, "switch success-=======" + rsp.avataUserInfo.lastUsedBotId);
            EventDispatcher.Instance.Dispatch<AvataUserInfo>("on_switch_robot", rsp.avataUserInfo);
            AvatarInfoCacheUtils.GetInstance().SetCurBotId(rsp.avataUserInfo.uid, rsp.avataUserInfo.lastUsedBotId);


        }
        else
        {
            LogUtils.d(TAG, "ret != 0----->" + rsp.msg);
        }
    }

    public void OnFailed(int seq, int errorCode, JceStruct request, JceStruct response)
    {
        LogUtils.d(TAG, "SwitchRobotManager服务器返回错误！errorCode = " + errorCode);
    }

    public void OnSucceed(int seq, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
    }

    public void OnFailed(int seq, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
        LogUtils.d(TAG, "SwitchRobotManager服务器返回错误！errorCode = " + errorCode);
    }

    /// <summary>
    /// Only lastUsedBotId is set; the scene and effect fields keep whatever AvataUpdateValue's
    /// constructor leaves in them.
    /// </summary>
    public void SendSwitchRequest(int botId)
    {
        SetAvataUserInfoRequest request = new SetAvataUserInfoRequest();

        AvataUpdateValue infoToUpdate = new AvataUpdateValue();

        infoToUpdate.lastUsedBotId = botId;

        LogUtils.d(TAG, "switch robot--->" + infoToUpdate.lastUsedBotId);

        request.updateValue = infoToUpdate;
        NetworkManagerProxy.sendRequest(request, this);
    }

}
