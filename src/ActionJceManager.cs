using System.Collections.Generic;
using jce;
using UniNetWork;
using Wup.Jce;

/// <summary>
/// Sends the host's media control commands to the backend (UniSendActionRequest, cmd 4004) for the
/// current bot; the answer goes back to the host through PelneTroBridge.HandleMediaMsg, keyed by the
/// request id the network layer gave the request.
/// </summary>
public class ActionJceManager : INetWorkCallback
{
    private const string TAG = "dev Unity----->ActionJceManager ";
    private static readonly object s_lock = new object();
    private static ActionJceManager s_instance;

    private ActionJceManager()
    {
    }

    public static ActionJceManager GetIntance()
    {
        lock (s_lock)
        {
            if (s_instance == null)
            {
                s_instance = new ActionJceManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// controlType is the host's command and data its encoded payload; both travel in the
    /// request's LinkageCommandInfo. The reply comes back through OnSucceed or OnFailed.
    /// </summary>
    public void SendRequest(int controlType, byte[] data)
    {
        UniSendActionRequest request = new UniSendActionRequest();
        request.botId = UInfoUtils.GetBotId();
        request.scene = 0;
        request.commandInfo = new LinkageCommandInfo();
        request.commandInfo.linkageCommandType = controlType;
        request.commandInfo.cmdData = data == null ? new List<byte>() : new List<byte>(data);
        LogUtils.d(TAG, "send request--->botId: " + request.botId + ", controlType: " + controlType + ", data: " + (data == null ? 0 : data.Length));
        NetworkManagerProxy.sendRequest(request, this);
    }

    void INetWorkCallback.OnSucceed(int seq, JceStruct request, JceStruct response)
    {
        UniSendActionResponse actionResponse = response as UniSendActionResponse;
        if (actionResponse == null)
        {
            LogUtils.d(TAG, "response is null or response is not UniSendActionResponse " + (response == null));
            return;
        }
        LogUtils.d(TAG, "UniSendAction succeed--->seq: " + seq + ", ret: " + actionResponse.ret + ", msg: " + actionResponse.msg);
        PelneTroBridge.GetInstance().HandleMediaMsg(seq.ToString(), actionResponse);
    }

    void INetWorkCallback.OnSucceed(int seq, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
    }

    /// <summary>
    /// The host still gets an answer for its command: ret carries the error code.
    /// </summary>
    void INetWorkCallback.OnFailed(int seq, int errorCode, JceStruct request, JceStruct response)
    {
        LogUtils.e(TAG, "UniSendAction failed--->seq: " + seq + ", errorCode: " + errorCode);
        UniSendActionResponse failed = new UniSendActionResponse();
        failed.ret = errorCode;
        failed.msg = "request failed";
        PelneTroBridge.GetInstance().HandleMediaMsg(seq.ToString(), failed);
    }

    void INetWorkCallback.OnFailed(int seq, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
    }
}
