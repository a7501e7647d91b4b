/*
 * Pairs a byte list with an int sequence number under Jce tags 0 and 1, written and read in that
 * order; it is the element type of TTSCommonData.voiceData.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class TTSItem : JceStruct 
    {
        public TTSItem()
        {
        }

        /// <summary>
        /// Null until it is assigned or decoded, and ReadFrom leaves it null on a fresh instance
        /// when tag 0 is absent.
        /// </summary>
        List<byte> _voice;

        int _seq = ((int)(0));

        public List<byte> voice
        {
            get
            {
                return _voice;
            }
            set
            {
                _voice = value;
            }
        }

        public int seq
        {
            get
            {
                return _seq;
            }
            set
            {
                _seq = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write((object)voice, 0);
            _os.Write(seq, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            voice = (List<byte>)_is.Read<List<byte>>(voice, 0, false);
            // seq is optional and falls back to its current value, which is 0 on a new instance.
            seq = (int)_is.Read(seq, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display<byte>(voice, "voice");
            _ds.Display(seq, "seq");
        }
    }
}
