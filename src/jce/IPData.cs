/*
 * Bundles a required list of IPDataAddress entries under tag 0 with an optional long
 * expirationTime under tag 1, for encoding, decoding and display.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class IPData : JceStruct 
    {
        public IPData()
        {
        }

        public List<IPDataAddress> addrList { get; set; }

        long _expirationTime = 0;
        public long expirationTime
        {
            get
            {
                return _expirationTime;
            }
            set
            {
                _expirationTime = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(addrList, 0);
            _os.Write(expirationTime, 1);
        }

        /// <summary>
        /// A stream without tag 0 cannot be decoded here. A missing tag 1 leaves expirationTime at
        /// its prior value, which is 0 on a new instance.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            addrList = (List<IPDataAddress>)_is.Read(addrList, 0, true);
            expirationTime = _is.Read(expirationTime, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(addrList, "addrList");
            _ds.Display(expirationTime, "expirationTime");
        }
    }
}
