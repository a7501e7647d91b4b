/*
 * Holds three strings, openId, accessToken and pf, as Jce tags 0, 1 and 2. WriteTo and ReadFrom
 * use the same tags in the same order, every tag is optional on input, and Display prints all
 * three.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class TicketQQOAuth2 : JceStruct 
    {
        public TicketQQOAuth2()
        {
        }
            
        /// <summary>
        /// Each string starts empty, so a decoded instance missing a tag returns an empty string
        /// rather than null.
        /// </summary>
        string _openId = string.Empty;

        string _accessToken = string.Empty;

        string _pf = string.Empty;

        public string openId
        {
            get
            {
                return _openId;
            }
            set
            {
                _openId = value;
            }
        }

        public string accessToken
        {
            get
            {
                return _accessToken;
            }
            set
            {
                _accessToken = value;
            }
        }

        public string pf
        {
            get
            {
                return _pf;
            }
            set
            {
                _pf = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(openId, 0, false);
            _os.Write(accessToken, 1, false);
            _os.Write(pf, 2, false);
        }

        /// <summary>
        /// Reading into a reused instance keeps any field whose tag is absent, so values from an
        /// earlier read can survive.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            openId = (string)_is.Read(openId, 0, false);
            accessToken = (string)_is.Read(accessToken, 1, false);
            pf = (string)_is.Read(pf, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(openId, "openId");
            _ds.Display(accessToken, "accessToken");
            _ds.Display(pf, "pf");
        }
    }
}
