/*
 * Combines a string openId with two byte lists, accessToken and refreshToken, under Jce tags 0, 1
 * and 2. Unlike in TicketQQOAuth2, the tokens here are byte lists rather than strings, so they are
 * written through the object overload and read with the generic list Read. All tags are optional.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class TicketWXOAuth2 : JceStruct 
    {
        public TicketWXOAuth2()
        {
        }
            
        string _openId = string.Empty;

        /// <summary>
        /// Neither token list has an initializer, so both stay null until they are assigned or
        /// decoded, while openId starts as an empty string.
        /// </summary>
        List<byte> _accessToken;

        List<byte> _refreshToken;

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

        public List<byte> accessToken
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

        public List<byte> refreshToken
        {
            get
            {
                return _refreshToken;
            }
            set
            {
                _refreshToken = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(openId, 0, false);
            _os.Write((object)accessToken, 1);
            _os.Write((object)refreshToken, 2);
        }

        /// <summary>
        /// An input without tag 1 or tag 2 keeps the current list for that tag, which is null on a
        /// new instance.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            openId = (string)_is.Read(openId, 0, false);
            accessToken = (List<byte>)_is.Read<List<byte>>(accessToken, 1, false);
            refreshToken = (List<byte>)_is.Read<List<byte>>(refreshToken, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(openId, "openId");
            _ds.Display<byte>(accessToken, "accessToken");
            _ds.Display<byte>(refreshToken, "refreshToken");
        }
    }
}
