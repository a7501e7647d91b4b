/*
 * Wraps one AvataUpdateValue struct under Jce tag 0. WriteTo casts it to JceStruct so it is
 * written as a nested struct, and ReadFrom reads it back through the generic Read with the current
 * value as the fallback.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class SetAvataUserInfoRequest : JceStruct 
    {
        public SetAvataUserInfoRequest()
        {
        }

        /// <summary>
        /// Null on a new instance until it is set or read.
        /// </summary>
        AvataUpdateValue _updateValue;

        public AvataUpdateValue updateValue
        {
            get
            {
                return _updateValue;
            }
            set
            {
                _updateValue = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write((JceStruct)updateValue, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            updateValue = (AvataUpdateValue)_is.Read<AvataUpdateValue>(updateValue, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display<AvataUpdateValue>(updateValue, "updateValue");
        }
    }
}
