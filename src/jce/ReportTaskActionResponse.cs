/*
 * Holds a result code and a message and converts them to and from the tagged Jce wire format.
 * WriteTo emits ret under tag 0 and msg under tag 1, ReadFrom reads the same tags back in the same
 * order, and Display renders both fields for debugging.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class ReportTaskActionResponse : JceStruct 
    {
        public ReportTaskActionResponse()
        {
        }
            
        int _ret = ((int)(0));

        string _msg = string.Empty;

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

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(ret, 0);
            _os.Write(msg, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The true flag marks tag 0 as required on input, while msg is optional and passes its
            // current value as the fallback for a missing tag 1.
            ret = (int)_is.Read(ret, 0, true);
            msg = (string)_is.Read(msg, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(ret, "ret");
            _ds.Display(msg, "msg");
        }
    }
}
