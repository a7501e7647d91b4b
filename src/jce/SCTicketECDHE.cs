/*
 * Holds three strings, public_key, sign and random, and maps them to Jce tags 0, 1 and 2. WriteTo
 * and ReadFrom use the same tag for each field, and Display lists all three for debugging.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class SCTicketECDHE : JceStruct 
    {
        public SCTicketECDHE()
        {
        }
            
        /// <summary>
        /// All three fields start as empty strings, so an instance decoded from a payload that
        /// omits any of these optional tags still returns empty text rather than null.
        /// </summary>
        string _public_key = string.Empty;

        string _sign = string.Empty;

        string _random = string.Empty;

        public string public_key
        {
            get
            {
                return _public_key;
            }
            set
            {
                _public_key = value;
            }
        }

        public string sign
        {
            get
            {
                return _sign;
            }
            set
            {
                _sign = value;
            }
        }

        public string random
        {
            get
            {
                return _random;
            }
            set
            {
                _random = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(public_key, 0, false);
            _os.Write(sign, 1, false);
            _os.Write(random, 2, false);
        }

        /// <summary>
        /// Every tag is read as optional, so an empty payload leaves all three values at their
        /// current contents.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            public_key = (string)_is.Read(public_key, 0, false);
            sign = (string)_is.Read(sign, 1, false);
            random = (string)_is.Read(random, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(public_key, "public_key");
            _ds.Display(sign, "sign");
            _ds.Display(random, "random");
        }
    }
}
