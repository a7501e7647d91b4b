/*
 * Holds an integer type, a byte list and a long version as Jce tags 0, 1 and 2. ReadFrom requires
 * type and cfg but treats version as optional, and Display prints all three fields.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class SettingCfg : JceStruct 
    {
        public SettingCfg()
        {
        }
            
        int _type = ((int)(0));

        /// <summary>
        /// Has no initializer, so it is null until it is assigned or filled by ReadFrom.
        /// </summary>
        List<byte> _cfg;

        long _version = ((long)(0));

        public int type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public List<byte> cfg
        {
            get
            {
                return _cfg;
            }
            set
            {
                _cfg = value;
            }
        }

        public long version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(type, 0);
            _os.Write((object)cfg, 1);
            _os.Write(version, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            type = (int)_is.Read(type, 0, true);
            cfg = (List<byte>)_is.Read<List<byte>>(cfg, 1, true);
            // version is the only optional tag, so an input without tag 2 keeps the current value,
            // which is 0 on a new instance.
            version = (long)_is.Read(version, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(type, "type");
            _ds.Display<byte>(cfg, "cfg");
            _ds.Display(version, "version");
        }
    }
}
