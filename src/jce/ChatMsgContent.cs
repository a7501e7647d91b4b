/*
 * Represents a message entry of four tagged fields: id, integer type, byte payload and time. It
 * encodes, decodes and prints them through the JCE stream types. On read, msgId and type are
 * required, while data and time are optional and keep their prior values when absent.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class ChatMsgContent : JceStruct 
    {
        public ChatMsgContent()
        {
        }

        string _msgId = string.Empty;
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

        /// <summary>
        /// Starts at -10. Since tag 1 is required, a successful ReadFrom always replaces it with
        /// the streamed value.
        /// </summary>
        int _type = (int)-10;
        public int type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Payload as a byte list. It is null until assigned or decoded, and stays null after
        /// decoding if tag 2 is missing on a new instance.
        /// </summary>
        public List<byte> data { get; set; }

        long _time = 0;
        public long time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(msgId, 0);
            _os.Write(type, 1);
            _os.Write(data, 2);
            _os.Write(time, 3);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            msgId = _is.Read(msgId, 0, true);
            type = _is.Read(type, 1, true);
            data = (List<byte>)_is.Read(data, 2, false);
            time = _is.Read(time, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(msgId, "msgId");
            _ds.Display(type, "type");
            _ds.Display(data, "data");
            _ds.Display(time, "time");
        }
    }
}
