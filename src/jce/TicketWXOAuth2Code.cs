/*
 * Wraps a single byte list, code, under Jce tag 0. WriteTo, ReadFrom and Display each handle just
 * that one field, and the tag is optional on input.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class TicketWXOAuth2Code : JceStruct 
    {
        public TicketWXOAuth2Code()
        {
        }

        /// <summary>
        /// Null until it is assigned, and still null after ReadFrom on a fresh instance when tag 0
        /// is absent.
        /// </summary>
        List<byte> _code;

        public List<byte> code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write((object)code, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            code = (List<byte>)_is.Read<List<byte>>(code, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display<byte>(code, "code");
        }
    }
}
