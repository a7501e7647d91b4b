/*
 * Builds one UniSendMsgRequest from content bytes, a message type and the current bot, scene and
 * location data. start then sends that request through NetworkManagerProxy each time it is called.
 */
using System.Collections.Generic;
using jce;
using UniNetWork;
namespace ASR
{
public class AsrRequestTask
{
	private const string TAG = "AsrRequestTask";
	UniSendMsgRequest request;
	string requestId = string.Empty;

	public AsrRequestTask(){}

	static public AsrRequestTask create(string id, byte[] content, ChatMsgType chatMsgType = ChatMsgType.CHAT_MSG_TYPE_VOICE) {
		AsrRequestTask task = new AsrRequestTask();
		task.requestId = id;
		task.request = new UniSendMsgRequest();
		task.request.botId = task.getRobotid();
        task.request.scene = task.getScene();
		// When the bridge holds no location data, it is fetched synchronously and stored back on
		// the bridge so later tasks reuse it. It can still be null, and the request is then built
		// without it.
		LbsData _lbsdata =(PelneTroBridge.GetInstance().lbsData);
		if(_lbsdata == null)
		{
			_lbsdata = PelneTroBridge.GetInstance().GetSyncLBSData();
			PelneTroBridge.GetInstance().lbsData = _lbsdata;
		}
        if(_lbsdata!= null)
        {
            LogUtils.d(TAG,"lbsData-----lbsData.location->latitude-->"+_lbsdata.location.latitude+", longitude-->"+
                _lbsdata.location.longitude+"-lbsData.cells.Count-->"+_lbsdata.cells.Count+"--lbsData.wifis.Count-->"+_lbsdata.wifis.Count);
        }
		task.request.lbsData = _lbsdata;
        task.request.msg = new jce.ChatMsgContent();
        task.request.msg.type = (int)chatMsgType;
        task.request.msg.data = new List<byte>(content);
	    LogUtils.i (TAG, "sendRequest botId " + task.getRobotid () +" scene " + task.getScene () );
		return task;
	}

	public string getRequestId() {
		return requestId;
	}

	public byte[] getLbs() {
		byte[] lbs = new byte[0];
		return lbs;
	}

	public int getRobotid() {
        int botId = ASRUitls.GetBotID();
        return botId;
    }

	public int getScene() {
        int nSence = ASRUitls.GetSence();
        return  nSence;
	}

	public string getUid() {
        string uiid= ASRUitls.GetUID();
        return  uiid;
	}


	/// <summary>
	/// Returns the network seq for this send; calling it again resends the same request object,
	/// which the manager uses for retries.
	/// </summary>
	public int start(INetWorkCallback checkICCallback) {
        return NetworkManagerProxy.sendRequest(request, checkICCallback);
	}

}
}
