/*
 * Pairs an integer type with a byte list and encodes them as Jce tags 0 and 1. ReadFrom reads both
 * tags with the required flag set, and Display prints the bytes through the generic list overload.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class SCTicket : JceStruct 
    {
        public SCTicket()
        {
        }
            
        int _type = ((int)(0));

        /// <summary>
        /// Has no initializer, so the byte list stays null on a new instance until it is assigned
        /// or read.
        /// </summary>
        List<byte> _value;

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
            // Casting to object routes the list through the stream's object overload instead of a
            // typed one.
            _os.Write((object)value, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            type = (int)_is.Read(type, 0, true);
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
