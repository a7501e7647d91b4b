/*
 * Combines a result code, a message and a nested AvataUserInfo struct as Jce tags 0, 1 and 2.
 * WriteTo, ReadFrom and Display handle the fields in the same tag order, and the nested struct is
 * encoded through the JceStruct overload.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class SetAvataUserInfoResponse : JceStruct 
    {
        public SetAvataUserInfoResponse()
        {
        }
            
        int _ret = ((int)(0));

        string _msg = string.Empty;

        /// <summary>
        /// Starts null and stays null after ReadFrom when tag 2 is absent, so a caller has to check
        /// it before use.
        /// </summary>
        AvataUserInfo _avataUserInfo;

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

        public AvataUserInfo avataUserInfo
        {
            get
            {
                return _avataUserInfo;
            }
            set
            {
                _avataUserInfo = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(ret, 0);
            _os.Write(msg, 1, false);
            _os.Write((JceStruct)avataUserInfo, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Unlike ReportTaskActionResponse, ret is read here as optional, so a payload missing
            // tag 0 leaves ret at its current value, which is 0 on a new instance.
            ret = (int)_is.Read(ret, 0, false);
            msg = (string)_is.Read(msg, 1, false);
            avataUserInfo = (AvataUserInfo)_is.Read<AvataUserInfo>(avataUserInfo, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(ret, "ret");
            _ds.Display(msg, "msg");
            _ds.Display<AvataUserInfo>(avataUserInfo, "avataUserInfo");
        }
    }
}
