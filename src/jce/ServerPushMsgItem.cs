/*
 * Holds one entry of a ServerPushMsg list: a string id plus two byte lists, serialized as Jce tags
 * 0, 1 and 2. WriteTo writes the tags in ascending order, ReadFrom reads them back the same way,
 * and Display labels each field.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class ServerPushMsgItem : JceStruct 
    {
        public ServerPushMsgItem()
        {
        }
            
        string _msgId = string.Empty;

        /// <summary>
        /// Neither byte list has an initializer, so both remain null until they are assigned or
        /// decoded, and code that reads content or msgContext has to handle null.
        /// </summary>
        List<byte> _msgContext;

        List<byte> _content;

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

        public List<byte> content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(msgId, 0, false);
            _os.Write((object)msgContext, 1);
            _os.Write((object)content, 2);
        }

        /// <summary>
        /// All three tags are optional on input and the current values serve as fallbacks, so
        /// reusing an instance for a second read can carry lists over from the first message.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            msgId = (string)_is.Read(msgId, 0, false);
            msgContext = (List<byte>)_is.Read<List<byte>>(msgContext, 1, false);
            content = (List<byte>)_is.Read<List<byte>>(content, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(msgId, "msgId");
            _ds.Display<byte>(msgContext, "msgContext");
            _ds.Display<byte>(content, "content");
        }
    }
}
