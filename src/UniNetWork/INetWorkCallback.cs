using System.Collections.Generic;
using Wup.Jce;

namespace UniNetWork
{
    /// <summary>
    /// Receives the outcome of a request sent through NetworkManager: the single-request form for
    /// sendRequest, the list of (request, response) pairs for sendRequests.
    /// </summary>
    public interface INetWorkCallback
    {
        void OnSucceed(int seq, JceStruct request, JceStruct response);

        void OnSucceed(int seq, List<KeyValuePair<JceStruct, JceStruct>> response);

        void OnFailed(int seq, int errorCode, JceStruct request, JceStruct response);

        void OnFailed(int seq, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response);
    }
}
