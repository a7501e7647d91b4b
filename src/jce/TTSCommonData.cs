/*
 * Carries session, flag, sequence, numeric and list fields for one message across eleven Jce tags,
 * 0 through 10. WriteTo emits them in ascending tag order, ReadFrom reads each one back as
 * optional with the current value as the fallback, and Display prints every field. The two lists
 * hold nested TTSItem and TegTTSTh structs.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class TTSCommonData : JceStruct 
    {
        public TTSCommonData()
        {
        }
            
        string _sessionId = string.Empty;

        /// <summary>
        /// Because the default is false, an input without tag 1 reads as false, so a missing tag
        /// and an explicit false cannot be told apart here.
        /// </summary>
        bool _isLast = ((bool)(false));

        /// <summary>
        /// seq is a long here but TTSItem.seq is an int, so the two counters have different ranges
        /// and cannot be interchanged without a narrowing cast.
        /// </summary>
        long _seq = ((long)(0));

        /// <summary>
        /// Null until it is assigned or decoded; each element is a TTSItem with its own byte list
        /// and int seq.
        /// </summary>
        List<TTSItem> _voiceData;

        /// <summary>
        /// The five numeric fields at tags 4 to 8 are all long and default to 0, so 0 is also what
        /// a caller sees when the peer omits any of those tags.
        /// </summary>
        long _pcmSampleRate = ((long)(0));

        long _opusSampleRate = ((long)(0));

        long _opusChannels = ((long)(0));

        long _opusBitRate = ((long)(0));

        long _opusFrameSize = ((long)(0));

        string _clientContext = string.Empty;

        /// <summary>
        /// Null until it is assigned or decoded; each TegTTSTh element carries a byte list plus two
        /// integer counts.
        /// </summary>
        List<TegTTSTh> _talkingHeadInfo;

        public string sessionId
        {
            get
            {
                return _sessionId;
            }
            set
            {
                _sessionId = value;
            }
        }

        public bool isLast
        {
            get
            {
                return _isLast;
            }
            set
            {
                _isLast = value;
            }
        }

        public long seq
        {
            get
            {
                return _seq;
            }
            set
            {
                _seq = value;
            }
        }

        public List<TTSItem> voiceData
        {
            get
            {
                return _voiceData;
            }
            set
            {
                _voiceData = value;
            }
        }

        public long pcmSampleRate
        {
            get
            {
                return _pcmSampleRate;
            }
            set
            {
                _pcmSampleRate = value;
            }
        }

        public long opusSampleRate
        {
            get
            {
                return _opusSampleRate;
            }
            set
            {
                _opusSampleRate = value;
            }
        }

        public long opusChannels
        {
            get
            {
                return _opusChannels;
            }
            set
            {
                _opusChannels = value;
            }
        }

        public long opusBitRate
        {
            get
            {
                return _opusBitRate;
            }
            set
            {
                _opusBitRate = value;
            }
        }

        public long opusFrameSize
        {
            get
            {
                return _opusFrameSize;
            }
            set
            {
                _opusFrameSize = value;
            }
        }

        public string clientContext
        {
            get
            {
                return _clientContext;
            }
            set
            {
                _clientContext = value;
            }
        }

        public List<TegTTSTh> talkingHeadInfo
        {
            get
            {
                return _talkingHeadInfo;
            }
            set
            {
                _talkingHeadInfo = value;
            }
        }

        /// <summary>
        /// Tags 0 to 10 are the wire contract with the peer, so a new field needs an unused tag,
        /// here 11 or higher, and it has to be added to WriteTo, ReadFrom and Display together.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sessionId, 0, false);
            _os.Write(isLast, 1);
            _os.Write(seq, 2);
            _os.Write((object)voiceData, 3);
            _os.Write(pcmSampleRate, 4);
            _os.Write(opusSampleRate, 5);
            _os.Write(opusChannels, 6);
            _os.Write(opusBitRate, 7);
            _os.Write(opusFrameSize, 8);
            _os.Write(clientContext, 9, false);
            _os.Write((object)talkingHeadInfo, 10);
        }

        /// <summary>
        /// Nothing is required, so an empty input leaves every field unchanged, and reading into a
        /// reused instance can mix values from two messages.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            sessionId = (string)_is.Read(sessionId, 0, false);
            isLast = (bool)_is.Read(isLast, 1, false);
            seq = (long)_is.Read(seq, 2, false);
            voiceData = (List<TTSItem>)_is.Read<List<TTSItem>>(voiceData, 3, false);
            pcmSampleRate = (long)_is.Read(pcmSampleRate, 4, false);
            opusSampleRate = (long)_is.Read(opusSampleRate, 5, false);
            opusChannels = (long)_is.Read(opusChannels, 6, false);
            opusBitRate = (long)_is.Read(opusBitRate, 7, false);
            opusFrameSize = (long)_is.Read(opusFrameSize, 8, false);
            clientContext = (string)_is.Read(clientContext, 9, false);
            talkingHeadInfo = (List<TegTTSTh>)_is.Read<List<TegTTSTh>>(talkingHeadInfo, 10, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(sessionId, "sessionId");
            _ds.Display(isLast, "isLast");
            _ds.Display(seq, "seq");
            _ds.Display<TTSItem>(voiceData, "voiceData");
            _ds.Display(pcmSampleRate, "pcmSampleRate");
            _ds.Display(opusSampleRate, "opusSampleRate");
            _ds.Display(opusChannels, "opusChannels");
            _ds.Display(opusBitRate, "opusBitRate");
            _ds.Display(opusFrameSize, "opusFrameSize");
            _ds.Display(clientContext, "clientContext");
            _ds.Display<TegTTSTh>(talkingHeadInfo, "talkingHeadInfo");
        }
    }
}
