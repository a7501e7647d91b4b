/*
 * Holds a byte list, feat, plus two integer counts, frms and dim, under Jce tags 0, 1 and 2. It is
 * the element type of TTSCommonData.talkingHeadInfo, and all three tags are optional on input.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class TegTTSTh : JceStruct 
    {
        public TegTTSTh()
        {
        }
            
        /// <summary>
        /// Null until it is assigned or decoded, and ReadFrom leaves it null on a fresh instance
        /// when tag 0 is missing.
        /// </summary>
        List<byte> _feat;

        int _frms = ((int)(0));

        int _dim = ((int)(0));

        public List<byte> feat
        {
            get
            {
                return _feat;
            }
            set
            {
                _feat = value;
            }
        }

        public int frms
        {
            get
            {
                return _frms;
            }
            set
            {
                _frms = value;
            }
        }

        public int dim
        {
            get
            {
                return _dim;
            }
            set
            {
                _dim = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write((object)feat, 0);
            _os.Write(frms, 1);
            _os.Write(dim, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            feat = (List<byte>)_is.Read<List<byte>>(feat, 0, false);
            // frms and dim fall back to their current values, which are 0 on a new instance, when
            // tag 1 or tag 2 is absent.
            frms = (int)_is.Read(frms, 1, false);
            dim = (int)_is.Read(dim, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display<byte>(feat, "feat");
            _ds.Display(frms, "frms");
            _ds.Display(dim, "dim");
        }
    }
}
