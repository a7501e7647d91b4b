/*
 * Holds four strings (dateBegin, dateEnd, timeBegin and timeEnd) and a weekdays int list under Jce
 * tags 0 through 4. WriteTo and ReadFrom use the same tag for each field, every tag is optional on
 * input, and Display prints the int list through its generic overload. No format or range check is
 * applied to any value here, so checking the strings or weekday numbers is up to the caller.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class TimeScope : JceStruct 
    {
        public TimeScope()
        {
        }
            
        string _dateBegin = string.Empty;

        string _dateEnd = string.Empty;

        /// <summary>
        /// This is the only non-string field and the only one without an initializer, so it is null
        /// until it is assigned or decoded, while the four strings start empty.
        /// </summary>
        List<int> _weekdays;

        string _timeBegin = string.Empty;

        string _timeEnd = string.Empty;

        public string dateBegin
        {
            get
            {
                return _dateBegin;
            }
            set
            {
                _dateBegin = value;
            }
        }

        public string dateEnd
        {
            get
            {
                return _dateEnd;
            }
            set
            {
                _dateEnd = value;
            }
        }

        public List<int> weekdays
        {
            get
            {
                return _weekdays;
            }
            set
            {
                _weekdays = value;
            }
        }

        public string timeBegin
        {
            get
            {
                return _timeBegin;
            }
            set
            {
                _timeBegin = value;
            }
        }

        public string timeEnd
        {
            get
            {
                return _timeEnd;
            }
            set
            {
                _timeEnd = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(dateBegin, 0, false);
            _os.Write(dateEnd, 1, false);
            // weekdays sits at tag 2, between the two pairs of strings, so the string fields use
            // tags 0, 1, 3 and 4 rather than consecutive numbers.
            _os.Write((object)weekdays, 2);
            _os.Write(timeBegin, 3, false);
            _os.Write(timeEnd, 4, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            dateBegin = (string)_is.Read(dateBegin, 0, false);
            dateEnd = (string)_is.Read(dateEnd, 1, false);
            weekdays = (List<int>)_is.Read<List<int>>(weekdays, 2, false);
            timeBegin = (string)_is.Read(timeBegin, 3, false);
            timeEnd = (string)_is.Read(timeEnd, 4, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(dateBegin, "dateBegin");
            _ds.Display(dateEnd, "dateEnd");
            _ds.Display<int>(weekdays, "weekdays");
            _ds.Display(timeBegin, "timeBegin");
            _ds.Display(timeEnd, "timeEnd");
        }
    }
}
