/*
 * Wraps a list of ServerPushMsgItem entries under a single Jce tag 0. Each entry is itself a
 * JceStruct, and Display delegates the list to the generic overload.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class ServerPushMsg : JceStruct 
    {
        public ServerPushMsg()
        {
        }

        /// <summary>
        /// Null until it is assigned or read; an input without tag 0 keeps whatever list is already
        /// set.
        /// </summary>
        List<ServerPushMsgItem> _payloadList;

        public List<ServerPushMsgItem> payloadList
        {
            get
            {
                return _payloadList;
            }
            set
            {
                _payloadList = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write((object)payloadList, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            payloadList = (List<ServerPushMsgItem>)_is.Read<List<ServerPushMsgItem>>(payloadList, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display<ServerPushMsgItem>(payloadList, "payloadList");
        }
    }
}
