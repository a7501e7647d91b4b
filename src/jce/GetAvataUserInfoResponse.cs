/*
 * Holds a reply made of an integer ret under tag 0, a message string under tag 1 and a nested
 * AvataUserInfo struct under tag 2. The fields are written and read in that tag order and printed
 * by Display. All three tags are optional on read.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class GetAvataUserInfoResponse : JceStruct 
    {
        public GetAvataUserInfoResponse()
        {
        }

        int _ret = 0;
        public int ret
        {
            get
            {
                return _ret;
            }
            set
            {
                _ret = value;
            }
        }

        string _msg = string.Empty;
        public string msg
        {
            get
            {
                return _msg;
            }
            set
            {
                _msg = value;
            }
        }

        /// <summary>
        /// Null on a new instance, and it stays null after ReadFrom if tag 2 is absent, so reading
        /// its members needs a null check first.
        /// </summary>
        public AvataUserInfo avataUserInfo { get; set; }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(ret, 0);
            _os.Write(msg, 1);
            _os.Write(avataUserInfo, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            ret = _is.Read(ret, 0, false);
            msg = _is.Read(msg, 1, false);
            avataUserInfo = (AvataUserInfo)_is.Read(avataUserInfo, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(ret, "ret");
            _ds.Display(msg, "msg");
            _ds.Display(avataUserInfo, "avataUserInfo");
        }
    }
}
