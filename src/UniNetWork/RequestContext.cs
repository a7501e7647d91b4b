/*
 * Stores a request's list, callback and id until its response arrives.
 */
namespace UniNetWork
{
    using System.Collections.Generic;
    using Wup.Jce;

    public class RequestContext
    {
        public List<JceStruct> requests;
        public INetWorkCallback callback;
        public int requestId;
    }
}
