/*
 * Static entry points into the NetworkManager singleton. Sends and incoming responses pass through
 * here, and sendRequestsUA hands packaged bytes to NetWorkUnityBridge for transmission.
 */
namespace UniNetWork
{
    using jce;
    using UnityEngine;
    using System.Collections.Generic;
    using Wup.Jce;

    public class NetworkManagerProxy
    {

        public static int sendRequest(JceStruct request, INetWorkCallback callback)
        {
            return NetworkManager.getInstance().sendRequest(request, callback);
        }

        public static int sendRequests(List<JceStruct> requests, INetWorkCallback callback)
        {
            return NetworkManager.getInstance().sendRequests(requests, callback);
        }

        /// <summary>
        /// 不能向外部提供发送数据的方法
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="errorCode"></param>
        /// <param name="responseData"></param>
        public static void onResponse(int requestId, int errorCode, byte[] responseData)
        {
            // Callers reach NetworkManager.onResponse through this method, which matches the id to
            // its pending context.
            NetworkManager.getInstance().onResponse(requestId, errorCode, responseData);
        }

        public static void sendRequestsUA(int requestId, byte[] data)
        {
            NetWorkUnityBridge.GetInstance().SendRequest(requestId, data);
        }
    }
}
