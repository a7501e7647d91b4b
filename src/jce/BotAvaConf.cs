/*
 * Holds a configuration record of seven tagged fields and converts it to and from the JCE tagged
 * binary format. WriteTo emits the fields under tags 0 through 6, and ReadFrom reads them back
 * under the same tags with every tag optional. Display prints the same fields in the same order as
 * labelled text.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class BotAvaConf : JceStruct 
    {
        public BotAvaConf()
        {
        }

        int _botAvaCfgVersion = 0;
        public int botAvaCfgVersion
        {
            get
            {
                return _botAvaCfgVersion;
            }
            set
            {
                _botAvaCfgVersion = value;
            }
        }

        /// <summary>
        /// The list and map properties have no initializer, so they are null on a new instance
        /// until they are assigned or decoded.
        /// </summary>
        public List<UniAvatarSpeechAction> items { get; set; }

        public Dictionary<int, float> condWeights { get; set; }

        /// <summary>
        /// Starts at 5. Because tag 3 is optional, a decoded stream without it leaves whatever
        /// value the property held before ReadFrom.
        /// </summary>
        int _priorityMax = 5;
        public int priorityMax
        {
            get
            {
                return _priorityMax;
            }
            set
            {
                _priorityMax = value;
            }
        }

        int _lastUpdate = 0;
        public int lastUpdate
        {
            get
            {
                return _lastUpdate;
            }
            set
            {
                _lastUpdate = value;
            }
        }

        public List<string> speechActionCfgJsonStr { get; set; }

        public List<string> propsJsonStr { get; set; }

        /// <summary>
        /// Each tag number is the field's identity on the wire and must match the tag used in
        /// ReadFrom. Renumbering one sends previously encoded data into the wrong field.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(botAvaCfgVersion, 0);
            _os.Write(items, 1);
            _os.Write(condWeights, 2);
            _os.Write(priorityMax, 3);
            _os.Write(lastUpdate, 4);
            _os.Write(speechActionCfgJsonStr, 5);
            _os.Write(propsJsonStr, 6);
        }

        /// <summary>
        /// Every read passes false, so no tag is mandatory. List and map results come back untyped
        /// and are cast to the property's own type.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            botAvaCfgVersion = _is.Read(botAvaCfgVersion, 0, false);
            items = (List<UniAvatarSpeechAction>)_is.Read(items, 1, false);
            condWeights = (Dictionary<int, float>)_is.Read(condWeights, 2, false);
            priorityMax = _is.Read(priorityMax, 3, false);
            lastUpdate = _is.Read(lastUpdate, 4, false);
            speechActionCfgJsonStr = (List<string>)_is.Read(speechActionCfgJsonStr, 5, false);
            propsJsonStr = (List<string>)_is.Read(propsJsonStr, 6, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(botAvaCfgVersion, "botAvaCfgVersion");
            _ds.Display(items, "items");
            _ds.Display(condWeights, "condWeights");
            _ds.Display(priorityMax, "priorityMax");
            _ds.Display(lastUpdate, "lastUpdate");
            _ds.Display(speechActionCfgJsonStr, "speechActionCfgJsonStr");
            _ds.Display(propsJsonStr, "propsJsonStr");
        }
    }
}
