/*
 * Tracks outgoing requests by id and routes each response to the caller that sent it. sendRequests
 * gets an id from NetworkUtils, packages the requests, records a RequestContext in mContextMap
 * under _requestLock and passes the bytes to NetworkManagerProxy. onResponse removes the context
 * for the returned id, decodes the payload and calls handleCallback. handleCallback chooses
 * between the single-request and list callback overloads by request count and turns empty results
 * or exceptions into OnFailed calls with fixed codes. A context is removed when its response
 * arrives, so each id gets at most one callback.
 */
using System;
using System.Collections.Generic;
using Wup.Jce;
using jce;

/// <summary>
/// network communicate implement between client and server
/// there two function( sendRequest & sendRequests ) send request to sever，
/// another function (onResponse ) handle the response from server, the 
/// onResponse be triggered in NetworkManagerProxy when a packet receive.

/// because of safety problem, this function will be triggered in main thread only,
/// then then callback will be called in main thread too, so you do not need to process thread 
/// problem in your callback.
/// </summary>
namespace UniNetWork
{

    public class NetworkManager
    {
        private const string TAG = "NetworkManager";
        private static NetworkManager instance = null;

        /// <summary>
        /// Guards mContextMap, which is written by sendRequests and onResponse and may be reached
        /// from different threads.
        /// </summary>
        private readonly object _requestLock = new object();

        /// <summary>
        /// Pending requests keyed by request id; an entry lives from a successful send until its
        /// response arrives.
        /// </summary>
        private Dictionary<int, RequestContext> mContextMap = new Dictionary<int, RequestContext>();

        private NetworkManager()
        {

        }

        /// <summary>
        /// Double-checked creation using _syslock; as a static readonly field it is initialized
        /// before this method first runs, even though it is declared below.
        /// </summary>
        public static NetworkManager getInstance()
        {
            if (instance == null)
            {
                lock (_syslock)
                {
                    if (instance == null)
                    {
                        instance = new NetworkManager();
                    }
                }
            }
            return instance;
        }

        private static readonly object _syslock = new object();

        /// <summary>
        /// A single request is wrapped in a one-element list, so it uses the same path as a batch;
        /// handleCallback later uses the single-request overloads because Count is 1.
        /// </summary>
        public int sendRequest(JceStruct request, INetWorkCallback callback)
        {
            if (request == null || callback == null)
            {
                return NetworkResultCode.CODE_ERROR_REQUEST_EMPTY;
            }
            List<JceStruct> requests = new List<JceStruct>();
            requests.Add(request);
            return sendRequests(requests, callback);
        }

        /// <summary>
        /// Returns the new request id, which is positive, or CODE_ERROR_REQUEST_EMPTY for a null or
        /// empty list, a null callback or a request list that cannot be packaged.
        /// </summary>
        public int sendRequests(List<JceStruct> requests, INetWorkCallback callback)
        {
            if (requests == null || requests.Count == 0 || callback == null)
            {
                return NetworkResultCode.CODE_ERROR_REQUEST_EMPTY;
            }
            int requestId = 0;
            byte[] packageData = null;
            lock (_requestLock)
            {
                // Taking the id and registering the context under one lock keeps ids and map
                // entries in step; ids come from a shared counter, so Dictionary.Add does not see
                // a duplicate key from this class.
                requestId = NetworkUtils.getUniqueId();
                packageData = ProtocolPackage.packageRequestData(requestId, requests);
                if (packageData == null)
                {
                    return NetworkResultCode.CODE_ERROR_REQUEST_EMPTY;
                }
                RequestContext reqContext = new RequestContext();
                reqContext.callback = callback;
                reqContext.requests = requests;
                reqContext.requestId = requestId;
                mContextMap.Add(requestId, reqContext);
            }
            // The socket send happens after the lock is released, so a slow send does not block
            // other requests or responses.
            LogUtils.i(TAG, "sendRequests requestId " + requestId + " requests " + requests.Count + " callback is " + (callback != null ? " not null" : "null"));
            // When packaging returns null, no context is registered and CODE_ERROR_REQUEST_EMPTY
            // is returned instead of an id.
            if (packageData != null)
            {
                //送出socket
                NetworkManagerProxy.sendRequestsUA(requestId, packageData);
            }

            // Positive on success; errors are the negative NetworkResultCode values returned
            // above.
            return requestId;
        }

        public void onResponse(int requestId, int errorCode, byte[] responseData)
        {
            LogUtils.i(TAG, "onResponse requestId: " + requestId + " errorCode: " + errorCode + " responseData: " + (responseData != null ? "" + responseData.Length : "null"));
            RequestContext context = null;
            lock (_requestLock)
            {
                // Removing the entry inside the lock means a duplicate or late response for the
                // same id finds no context and is dropped below.
                if (mContextMap.ContainsKey(requestId))
                {
                    context = mContextMap[requestId];
                    mContextMap.Remove(requestId);
                }
            }

            if (context == null)
            {
                LogUtils.e(TAG, "context is null");
                return;
            }

            // Decoding runs only for CODE_NO_ERROR with data present; a transport error code or
            // missing data is passed unchanged to the caller.
            if (errorCode == NetworkResultCode.CODE_NO_ERROR && responseData != null)
            {
                try
                {
                    // Two decode layers: the outer package, then its body as NGGResponseBody,
                    // which unpackageResponse pairs with the original requests.
                    var nggResponse = ProtocolPackage.unpackageResponseData(responseData);
                    if (nggResponse == null || nggResponse.body == null)
                    {
                        handleCallback(context, NetworkResultCode.CODE_ERROR_DECODE_FAIL, null);
                        return;
                    }
                    LogUtils.i(TAG, "nggResponse: " + nggResponse.body.ToArray().Length);
                    var responseBody = JceUtils.Decode<NGGResponseBody>(nggResponse.body.ToArray(), 0);
                    var response = ProtocolPackage.unpackageResponse(context.requests, responseBody);
                    LogUtils.i(TAG, "responseBody: " + (responseBody != null ? "not null" : "null") + " response is " + (response != null ? response.Count : 0));
                    if (response != null)
                    {
                        handleCallback(context, NetworkResultCode.CODE_NO_ERROR, response);
                    }
                    else
                    {
                        LogUtils.e(TAG, "onResponse requestId: " + requestId + " errcode " + errorCode);
                        handleCallback(context, NetworkResultCode.CODE_ERROR_DECODE_FAIL, null);
                    }

                }
                catch (Exception e)
                {
                    LogUtils.e(TAG, "onResponse: error global");
                    Loom.MakeSureRunInMainThread(() =>
                    {
                        LogUtils.e(TAG, "onResponse: error global" + e.ToString());
                    });
                    handleCallback(context, NetworkResultCode.CODE_ERROR_DECODE_FAIL, null);
                }
            }
            else
            {
                LogUtils.e(TAG, "onResponse requestId: " + requestId + " errcode " + errorCode + " response null");
                handleCallback(context, errorCode, null);
            }
        }

        private void handleCallback(RequestContext context, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response)
        {
            // Without a context or its request list there is nothing to call back, so the result
            // is dropped silently.
            if (context == null || (context != null && context.requests == null))
            {
                return;
            }

            LogUtils.i(TAG, "--errorCode-->" + errorCode);
            try
            {
                LogUtils.i(TAG, "handleCallback requestId " + context.requestId + " requests " + context.requests.Count + " callback is " + (context.callback != null ? "not null" : "null") + " responseCount " + (response != null ? "not null count is " + response.Count : "null"));
                if (context.callback == null)
                {
                    LogUtils.e(TAG, "handleCallback callback is null");
                    return;
                }
                //说明取出response 的时候已经SuccessCode。但是内部解析异常
                if (errorCode == NetworkResultCode.CODE_NO_ERROR)
                {
                    // One request → OnSucceed with the response half of the first pair; an empty
                    // result is reported as OnFailed with -200.
                    if (context.requests.Count == 1)
                    {
                        if (response == null || response.Count == 0)
                        {
                            LogUtils.i(TAG, "single respone is null");
                            context.callback.OnFailed(context.requestId, -200, context.requests[0], null);
                            return;
                        }

                        try
                        {
                            LogUtils.i(TAG, "handleCallback requestId " + context.requestId + " in Count = 1 " + (context.requests[0] != null ? "not null" : "null"));
                            context.callback.OnSucceed(context.requestId, context.requests[0], response[0].Value);
                        }
                        catch (Exception)
                        {
                            LogUtils.e(TAG, "handleCallback requestId " + context.requestId + " in Exception ");
                            try
                            {
                                if (context.requests.Count > 0)
                                {
                                    context.callback.OnFailed(context.requestId, -100, context.requests[0], null);
                                }
                            }
                            catch (Exception)
                            {
                                LogUtils.e(TAG, "handleCallback requestId " + context.requestId + " in Exception 2");
                                context.callback.OnFailed(context.requestId, -110, null);
                            }
                        }

                    }
                    else
                    {
                        // Batches get the whole pair list; an empty result gives the list-form
                        // OnFailed with -300.
                        if (response == null || response.Count == 0)
                        {
                            LogUtils.i(TAG, "single respone is null");
                            context.callback.OnFailed(context.requestId, -300, null);
                            return;
                        }

                        LogUtils.i(TAG, "handleCallback requestId " + context.requestId + " in Multi");
                        context.callback.OnSucceed(context.requestId, response);
                    }
                }
                else
                {
                    // Failures use the single or list overload by request count; response is null
                    // on every failure path from onResponse.
                    if (context.requests.Count == 1)
                    {
                        context.callback.OnFailed(context.requestId, errorCode, context.requests[0], null);
                    }
                    else
                    {
                        context.callback.OnFailed(context.requestId, errorCode, response);
                    }

                }
            }
            catch (Exception e)
            {
                // Last resort: any other exception is reported as the list-form OnFailed with
                // CODE_ERROR_REQUEST_EMPTY.
                LogUtils.e(TAG, "handleCallback exception global");
                Loom.MakeSureRunInMainThread(() =>
                {
                    LogUtils.e(TAG, "handleCallback exception global " + e.ToString());
                });
                if (context.callback != null)
                {
                    context.callback.OnFailed(context.requestId, NetworkResultCode.CODE_ERROR_REQUEST_EMPTY, null);
                }
            }

        }
    }

}
