/*
 * Receives messages from the iOS side, each carrying one string, and logs them. Binding-list
 * changes, launch by click and network status changes are forwarded as EventDispatcher events. It
 * also stores the EnterUniAvatar flag in UniConfig and writes a uid into the current UInfo.
 */
using System.Collections;
using UnityEngine;
using System.Collections;

public class IOSNotification : MonoBehaviour
{
    private const string TAG = "TestIOS";

    private enum NetworkStatus
    {
        wifi = 0,
        notReachable = 1,
        mobileNetwork = 2
    }

    private void Start()
    {
        PelneTroBridge unibridge= PelneTroBridge.GetInstance();
    }

    public void updateDevicesNotification(string botIdStr)
    {
        LogUtils.d(TAG, "-updateDevicesNotification-->" + botIdStr);

        ArrayList arrayList = PelneTroBridge.GetInstance().GetBindingBotList();
        // The "update_botId" event is dispatched only when the bridge's list differs from
        // UniConfig.BIND_ROBOT_LIST; botIdStr is used only for logging.
        bool flag = UniConfig.CheckListIsEqual(UniConfig.BIND_ROBOT_LIST, arrayList);
        if(flag)
        {
            LogUtils.d("TestIOS返回的list是一样的，所以不需要通知UI了");
            return;
        }

        EventDispatcher.Instance.Dispatch("update_botId");
    }

    public void beforeLoadApplication(string beforeLoadApplication)
    {
        LogUtils.d(TAG, "-beforeLoadApplication-->" + beforeLoadApplication);
    }

    public void AfterLoadApplication(string afterLoadApplication)
    {
        LogUtils.d(TAG, "-AfterLoadApplication-->" + afterLoadApplication);

        EventDispatcher.Instance.Dispatch("on_start_unity_by_click");
    }

    public void EnterUniAvatar(string flag)
    {
        LogUtils.d(TAG, "-EnterUniAvatar-->" + flag);
        bool ret = false;
        // TryParse leaves ret false for any text that does not parse as true, so unparsable input
        // turns the flag off.
        bool.TryParse(flag, out ret);
        UniConfig.EnterUniAvatar = ret;

        LogUtils.d(TAG, "UniConfig.EnterUniAvatar-->" + UniConfig.EnterUniAvatar);
    }

    public void didClickLogoutButton(string uid)
    {
        LogUtils.d(TAG, "onLogin from ios------- uid = " + uid);
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        // Falls back to UInfoUtils.GetUInfo when the data center holds no UInfo.
        if (uInfo == null)
        {
            uInfo = UInfoUtils.GetUInfo();
        }
        uInfo.SetUid(uid);
    }

    /*用于监听wifi状态的变化*/
    public void onNetworkChange(string status)
    {
        LogUtils.d(TAG, "onNetworkChange from ios------- status = " + status);

        //wifi的状态：0:wifi已连接；1:没有网络；2:移动网络
        EventDispatcher.Instance.Dispatch<string>("on_network_change", status);
    }
}
