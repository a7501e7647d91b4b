/*
 * Packs two optional fields, a uid string under tag 0 and an integer botId under tag 1, for the
 * JCE stream. ReadFrom keeps the prior value of any field whose tag is absent, which on a new
 * instance means an empty uid and a botId of 0.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class GetAvataUserInfoRequest : JceStruct 
    {
        public GetAvataUserInfoRequest()
        {
        }

        string _uid = string.Empty;
        public string uid
        {
            get
            {
                return _uid;
            }
            set
            {
                _uid = value;
            }
        }

        int _botId = 0;
        public int botId
        {
            get
            {
                return _botId;
            }
            set
            {
                _botId = value;
            }
        }

        /// <summary>
        /// Tags 0 and 1 must stay paired with the same tags in ReadFrom.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(uid, 0);
            _os.Write(botId, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            uid = _is.Read(uid, 0, false);
            botId = _is.Read(botId, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(uid, "uid");
            _ds.Display(botId, "botId");
        }
    }
}
