/*
 * Carries a message id and a byte context under Jce tags 0 and 1. These are the same tags and
 * types ServerPushMsgItem uses for those fields, but there is no content tag. WriteTo, ReadFrom
 * and Display walk the two fields in tag order.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class ServerPushMsgAck : JceStruct 
    {
        public ServerPushMsgAck()
        {
        }
            
        string _msgId = string.Empty;

        List<byte> _msgContext;

        public string msgId
        {
            get
            {
                return _msgId;
            }
            set
            {
                _msgId = value;
            }
        }

        public List<byte> msgContext
        {
            get
            {
                return _msgContext;
            }
            set
            {
                _msgContext = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(msgId, 0, false);
            _os.Write((object)msgContext, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            msgId = (string)_is.Read(msgId, 0, false);
            // Both tags are optional, so msgContext stays null on a fresh instance when tag 1 is
            // absent, and msgId keeps its empty default when tag 0 is missing.
            msgContext = (List<byte>)_is.Read<List<byte>>(msgContext, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(msgId, "msgId");
            _ds.Display<byte>(msgContext, "msgContext");
        }
    }
}
