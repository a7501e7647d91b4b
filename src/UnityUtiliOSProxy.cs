/*
 * Gives native iOS code a callback for passing in a user id: SetUpdateUIDMethod registers
 * updateUID, and each call stores the id on a UInfo object.
 */
using AOT;
using System.Runtime.InteropServices;

public class UnityUtiliOSProxy
{
    private const string TAG = "dev--unity-->UnityUtiliOSProxy-->";
    public delegate void FunctionPointerForUnity(string uId);
    [DllImport("__Internal")]
    private static extern int setFunctionPointerForGetUID(FunctionPointerForUnity updateUIDMethod);


    public static void SetUpdateUIDMethod()
    {
        setFunctionPointerForGetUID(updateUID);
    }

    [MonoPInvokeCallback(typeof(FunctionPointerForUnity))]
    public static void updateUID(string uId)
    {
        LogUtils.d(TAG, "onLogin from ios------- uid = " + uId);
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        // Falls back to UInfoUtils.GetUInfo when the scene's data center returns no UInfo.
        if (uInfo == null)
            uInfo = UInfoUtils.GetUInfo();
        uInfo.SetUid(uId);

    }
}
