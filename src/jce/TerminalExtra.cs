/*
 * Carries twelve fields of mixed types (six strings, three ints, a long and two shorts) under Jce
 * tags 0 through 11. WriteTo emits them in ascending tag order, ReadFrom reads the same tags back
 * with each one optional, and Display prints every value labelled by its property name. No field
 * depends on another, so they can be set in any order before writing.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class TerminalExtra : JceStruct 
    {
        public TerminalExtra()
        {
        }
            
        string _cpuName = string.Empty;

        /// <summary>
        /// The three int fields hold 32-bit values with a default of 0, so 0 is what a caller sees
        /// when tags 1 to 3 are missing, and it cannot be told apart from a 0 that was sent.
        /// </summary>
        int _cpuCoresNum = ((int)(0));

        int _cpuMaxFreq = ((int)(0));

        int _cpuMinFreq = ((int)(0));

        /// <summary>
        /// The (long) cast in ReadFrom unboxes the object that Read returns, so the property type,
        /// the Read overload and the cast have to change together.
        /// </summary>
        long _ramTotalSize = ((long)(0));

        string _romName = string.Empty;

        string _romVersion = string.Empty;

        string _fingerprint = string.Empty;

        string _model = string.Empty;

        /// <summary>
        /// apiLevel and storageSpeed are short, so values above 32767 cannot be stored, and
        /// ReadFrom casts the returned object to short to match.
        /// </summary>
        short _apiLevel = ((short)(0));

        short _storageSpeed = ((short)(0));

        /// <summary>
        /// abiList is a single string, not a list, so any separator inside it is left to the code
        /// that builds it.
        /// </summary>
        string _abiList = string.Empty;

        public string cpuName
        {
            get
            {
                return _cpuName;
            }
            set
            {
                _cpuName = value;
            }
        }

        public int cpuCoresNum
        {
            get
            {
                return _cpuCoresNum;
            }
            set
            {
                _cpuCoresNum = value;
            }
        }

        public int cpuMaxFreq
        {
            get
            {
                return _cpuMaxFreq;
            }
            set
            {
                _cpuMaxFreq = value;
            }
        }

        public int cpuMinFreq
        {
            get
            {
                return _cpuMinFreq;
            }
            set
            {
                _cpuMinFreq = value;
            }
        }

        public long ramTotalSize
        {
            get
            {
                return _ramTotalSize;
            }
            set
            {
                _ramTotalSize = value;
            }
        }

        public string romName
        {
            get
            {
                return _romName;
            }
            set
            {
                _romName = value;
            }
        }

        public string romVersion
        {
            get
            {
                return _romVersion;
            }
            set
            {
                _romVersion = value;
            }
        }

        public string fingerprint
        {
            get
            {
                return _fingerprint;
            }
            set
            {
                _fingerprint = value;
            }
        }

        public string model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }

        public short apiLevel
        {
            get
            {
                return _apiLevel;
            }
            set
            {
                _apiLevel = value;
            }
        }

        public short storageSpeed
        {
            get
            {
                return _storageSpeed;
            }
            set
            {
                _storageSpeed = value;
            }
        }

        public string abiList
        {
            get
            {
                return _abiList;
            }
            set
            {
                _abiList = value;
            }
        }

        /// <summary>
        /// Tags 0 to 11 are fixed positions in the wire format, so a new field needs tag 12 or
        /// higher and matching lines in ReadFrom and Display.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(cpuName, 0, false);
            _os.Write(cpuCoresNum, 1);
            _os.Write(cpuMaxFreq, 2);
            _os.Write(cpuMinFreq, 3);
            _os.Write(ramTotalSize, 4);
            _os.Write(romName, 5, false);
            _os.Write(romVersion, 6, false);
            _os.Write(fingerprint, 7, false);
            _os.Write(model, 8, false);
            _os.Write(apiLevel, 9);
            _os.Write(storageSpeed, 10);
            _os.Write(abiList, 11, false);
        }

        /// <summary>
        /// All twelve tags are optional, so an empty input leaves every field at its current value,
        /// which on a new instance means empty strings and zeros.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            cpuName = (string)_is.Read(cpuName, 0, false);
            cpuCoresNum = (int)_is.Read(cpuCoresNum, 1, false);
            cpuMaxFreq = (int)_is.Read(cpuMaxFreq, 2, false);
            cpuMinFreq = (int)_is.Read(cpuMinFreq, 3, false);
            ramTotalSize = (long)_is.Read(ramTotalSize, 4, false);
            romName = (string)_is.Read(romName, 5, false);
            romVersion = (string)_is.Read(romVersion, 6, false);
            fingerprint = (string)_is.Read(fingerprint, 7, false);
            model = (string)_is.Read(model, 8, false);
            apiLevel = (short)_is.Read(apiLevel, 9, false);
            storageSpeed = (short)_is.Read(storageSpeed, 10, false);
            abiList = (string)_is.Read(abiList, 11, false);
        }

        /// <summary>
        /// Each label is a literal copy of the property name, so renaming a property means editing
        /// its string here too.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(cpuName, "cpuName");
            _ds.Display(cpuCoresNum, "cpuCoresNum");
            _ds.Display(cpuMaxFreq, "cpuMaxFreq");
            _ds.Display(cpuMinFreq, "cpuMinFreq");
            _ds.Display(ramTotalSize, "ramTotalSize");
            _ds.Display(romName, "romName");
            _ds.Display(romVersion, "romVersion");
            _ds.Display(fingerprint, "fingerprint");
            _ds.Display(model, "model");
            _ds.Display(apiLevel, "apiLevel");
            _ds.Display(storageSpeed, "storageSpeed");
            _ds.Display(abiList, "abiList");
        }
    }
}
