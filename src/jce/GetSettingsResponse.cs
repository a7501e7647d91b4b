/*
 * Holds a settings reply with a required ret code under tag 0. Tags 1 to 4 carry an optional list
 * of SettingCfg entries, a long serverTimestamp, a string-to-string map of extra settings and a
 * byte list. WriteTo and ReadFrom use the same tag order, and Display prints each field by name.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class GetSettingsResponse : JceStruct 
    {
        public GetSettingsResponse()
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

        public List<SettingCfg> settingCfg { get; set; }

        long _serverTimestamp = 0;
        public long serverTimestamp
        {
            get
            {
                return _serverTimestamp;
            }
            set
            {
                _serverTimestamp = value;
            }
        }

        public Dictionary<string, string> mapExtraSettings { get; set; }

        public List<byte> context { get; set; }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(ret, 0);
            _os.Write(settingCfg, 1);
            _os.Write(serverTimestamp, 2);
            _os.Write(mapExtraSettings, 3);
            _os.Write(context, 4);
        }

        /// <summary>
        /// Only tag 0 is required. On a new instance, a stream carrying just ret decodes with
        /// settingCfg, mapExtraSettings and context still null and serverTimestamp at 0.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            ret = _is.Read(ret, 0, true);
            settingCfg = (List<SettingCfg>)_is.Read(settingCfg, 1, false);
            serverTimestamp = _is.Read(serverTimestamp, 2, false);
            mapExtraSettings = (Dictionary<string, string>)_is.Read(mapExtraSettings, 3, false);
            context = (List<byte>)_is.Read(context, 4, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(ret, "ret");
            _ds.Display(settingCfg, "settingCfg");
            _ds.Display(serverTimestamp, "serverTimestamp");
            _ds.Display(mapExtraSettings, "mapExtraSettings");
            _ds.Display(context, "context");
        }
    }
}
