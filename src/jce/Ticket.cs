/*
 * Pairs a one-byte type with a byte list under Jce tags 0 and 1. This is the same layout as
 * SCTicket except that type is a byte instead of an int, and ReadFrom requires both tags.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class Ticket : JceStruct 
    {
        public Ticket()
        {
        }
            
        /// <summary>
        /// Stored as a byte, so type ranges from 0 to 255, and ReadFrom casts the decoded object to
        /// byte.
        /// </summary>
        byte _type = ((byte)(0));

        /// <summary>
        /// Null until it is assigned or decoded.
        /// </summary>
        List<byte> _value;

        public byte type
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

        public List<byte> value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(type, 0);
            _os.Write((object)value, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            type = (byte)_is.Read(type, 0, true);
            value = (List<byte>)_is.Read<List<byte>>(value, 1, true);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(type, "type");
            _ds.Display<byte>(value, "value");
        }
    }
}
