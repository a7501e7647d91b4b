/*
 * Groups three optional identifier strings, UUID, IDFA and IDFV, under tags 0, 1 and 2, and
 * round-trips them through the JCE stream and the displayer.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class IOSTerminal : JceStruct 
    {
        public IOSTerminal()
        {
        }

        /// <summary>
        /// Each identifier starts as an empty string, so an unset one is empty rather than null on
        /// a new instance.
        /// </summary>
        string _UUID = string.Empty;
        public string UUID
        {
            get
            {
                return _UUID;
            }
            set
            {
                _UUID = value;
            }
        }

        string _IDFA = string.Empty;
        public string IDFA
        {
            get
            {
                return _IDFA;
            }
            set
            {
                _IDFA = value;
            }
        }

        string _IDFV = string.Empty;
        public string IDFV
        {
            get
            {
                return _IDFV;
            }
            set
            {
                _IDFV = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(UUID, 0);
            _os.Write(IDFA, 1);
            _os.Write(IDFV, 2);
        }

        /// <summary>
        /// All three reads pass false. A missing tag keeps the current value, so ReadFrom on a
        /// reused instance can leave an identifier from an earlier decode in place.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            UUID = _is.Read(UUID, 0, false);
            IDFA = _is.Read(IDFA, 1, false);
            IDFV = _is.Read(IDFV, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(UUID, "UUID");
            _ds.Display(IDFA, "IDFA");
            _ds.Display(IDFV, "IDFV");
        }
    }
}
