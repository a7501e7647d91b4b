/*
 * Process-wide request ids and a reachability check. The lock makes each increment-and-read
 * atomic, so ids start at 1 and increase by one.
 */
using UnityEngine;
using XLua;

namespace UniNetWork
{
    [LuaCallCSharp(GenFlag.No)]
    public class NetworkUtils
    {
        public static int getUniqueId()
        {
            lock (mLocker)
            {
                return ++uniqueId;
            }
        }

        private static int uniqueId = 0;
        private static object mLocker = new object();

        public static bool IsNetworkReachable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
