/*
 * Serializes seven request fields (an int id, four strings and two ints) as Jce tags 0 through 6.
 * WriteTo and ReadFrom walk the tags in the same order, every tag is optional on input, and
 * Display prints each field under its property name.
 */
using System.Text;
using Wup.Jce;

namespace Jce
{
    public sealed class TTSRequest : JceStruct 
    {
        public TTSRequest()
        {
        }
            
        /// <summary>
        /// The integer fields default to 0 and the strings to empty, so a decoded request missing
        /// any tag reports these values rather than null.
        /// </summary>
        int _tts_id = ((int)(0));

        string _text = string.Empty;

        string _client_context = string.Empty;

        string _uid = string.Empty;

        string _net_type = string.Empty;

        int _model_type = ((int)(0));

        int _bot_id = ((int)(0));

        public int tts_id
        {
            get
            {
                return _tts_id;
            }
            set
            {
                _tts_id = value;
            }
        }

        public string text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public string client_context
        {
            get
            {
                return _client_context;
            }
            set
            {
                _client_context = value;
            }
        }

        public string uid
        {
            get
            {
                return _uid;
            }
            set
            {
                _uid = value;
            }
        }

        public string net_type
        {
            get
            {
                return _net_type;
            }
            set
            {
                _net_type = value;
            }
        }

        public int model_type
        {
            get
            {
                return _model_type;
            }
            set
            {
                _model_type = value;
            }
        }

        public int bot_id
        {
            get
            {
                return _bot_id;
            }
            set
            {
                _bot_id = value;
            }
        }

        /// <summary>
        /// The tag order here has to agree with ReadFrom, from tag 0 for tts_id through tag 6 for
        /// bot_id; changing only one side makes the other side misread the fields.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tts_id, 0);
            _os.Write(text, 1, false);
            _os.Write(client_context, 2, false);
            _os.Write(uid, 3, false);
            _os.Write(net_type, 4, false);
            _os.Write(model_type, 5);
            _os.Write(bot_id, 6);
        }

        /// <summary>
        /// Each Read gets the current value as its fallback and returns an object that is cast back
        /// to the property type; because every tag is optional, an empty input returns the request
        /// with every field unchanged.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tts_id = (int)_is.Read(tts_id, 0, false);
            text = (string)_is.Read(text, 1, false);
            client_context = (string)_is.Read(client_context, 2, false);
            uid = (string)_is.Read(uid, 3, false);
            net_type = (string)_is.Read(net_type, 4, false);
            model_type = (int)_is.Read(model_type, 5, false);
            bot_id = (int)_is.Read(bot_id, 6, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(tts_id, "tts_id");
            _ds.Display(text, "text");
            _ds.Display(client_context, "client_context");
            _ds.Display(uid, "uid");
            _ds.Display(net_type, "net_type");
            _ds.Display(model_type, "model_type");
            _ds.Display(bot_id, "bot_id");
        }
    }
}
