/*
 * Carries two optional fields, a reserve string under tag 0 and a raw byte list under tag 1, and
 * converts them to and from the JCE stream.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class GetSettingsRequest : JceStruct 
    {
        public GetSettingsRequest()
        {
        }

        string _reserve = string.Empty;
        public string reserve
        {
            get
            {
                return _reserve;
            }
            set
            {
                _reserve = value;
            }
        }

        /// <summary>
        /// Null until set. When decoded, it holds whatever bytes arrived under tag 1, and this
        /// class does not interpret them.
        /// </summary>
        public List<byte> context { get; set; }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(reserve, 0);
            _os.Write(context, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            reserve = _is.Read(reserve, 0, false);
            context = (List<byte>)_is.Read(context, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(reserve, "reserve");
            _ds.Display(context, "context");
        }
    }
}
