/*
 * Carries eleven resource fields and serializes them under Jce tags 0 through 10. WriteTo and
 * ReadFrom walk the tags in the same ascending order, and Display prints each field under its
 * property name. Every field has an initializer, so a fresh instance, or an optional tag missing
 * on input, keeps that default.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class ResourceFileInfo : JceStruct 
    {
        public ResourceFileInfo()
        {
        }
            
        int _type = ((int)(0));

        int _resourceVersion = ((int)(0));

        string _digest = string.Empty;

        string _url = string.Empty;

        long _size = ((long)(0));

        string _name = string.Empty;

        string _desc = string.Empty;

        /// <summary>
        /// Defaults to -1 rather than 0, so an instance built here, or one decoded from a payload
        /// without tag 7, reports -1; a check for the unset case has to compare against -1, not 0.
        /// </summary>
        int _uniAvatarVersion = ((int)(-1));

        int _lastUpdateTime = ((int)(0));

        int _forceUpdate = ((int)(0));

        int _platform = ((int)(0));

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

        public int resourceVersion
        {
            get
            {
                return _resourceVersion;
            }
            set
            {
                _resourceVersion = value;
            }
        }

        public string digest
        {
            get
            {
                return _digest;
            }
            set
            {
                _digest = value;
            }
        }

        public string url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        public long size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string desc
        {
            get
            {
                return _desc;
            }
            set
            {
                _desc = value;
            }
        }

        public int uniAvatarVersion
        {
            get
            {
                return _uniAvatarVersion;
            }
            set
            {
                _uniAvatarVersion = value;
            }
        }

        public int lastUpdateTime
        {
            get
            {
                return _lastUpdateTime;
            }
            set
            {
                _lastUpdateTime = value;
            }
        }

        public int forceUpdate
        {
            get
            {
                return _forceUpdate;
            }
            set
            {
                _forceUpdate = value;
            }
        }

        public int platform
        {
            get
            {
                return _platform;
            }
            set
            {
                _platform = value;
            }
        }

        /// <summary>
        /// The tag numbers are the wire contract: each field's tag here has to match the tag used
        /// in ReadFrom and by the peer, so reusing or renumbering a tag breaks compatibility with
        /// data already encoded.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(type, 0);
            _os.Write(resourceVersion, 1);
            _os.Write(digest, 2, false);
            _os.Write(url, 3, false);
            _os.Write(size, 4);
            _os.Write(name, 5, false);
            _os.Write(desc, 6, false);
            _os.Write(uniAvatarVersion, 7);
            _os.Write(lastUpdateTime, 8);
            _os.Write(forceUpdate, 9);
            _os.Write(platform, 10);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The current property value is handed to Read as the fallback for an absent optional
            // tag, and the returned object is cast back to the property's type, so the cast has to
            // change whenever the property type does.
            type = (int)_is.Read(type, 0, false);
            resourceVersion = (int)_is.Read(resourceVersion, 1, false);
            // Tags 2 to 4 (digest, url and size) are the only ones read with the required flag
            // set, even though WriteTo treats every field alike; the other eight pass false and
            // keep their current values when absent.
            digest = (string)_is.Read(digest, 2, true);
            url = (string)_is.Read(url, 3, true);
            size = (long)_is.Read(size, 4, true);
            name = (string)_is.Read(name, 5, false);
            desc = (string)_is.Read(desc, 6, false);
            uniAvatarVersion = (int)_is.Read(uniAvatarVersion, 7, false);
            lastUpdateTime = (int)_is.Read(lastUpdateTime, 8, false);
            forceUpdate = (int)_is.Read(forceUpdate, 9, false);
            platform = (int)_is.Read(platform, 10, false);
        }

        /// <summary>
        /// Each value is labelled with a literal string that nothing ties to the property, so
        /// renaming a property means editing its label here as well.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(type, "type");
            _ds.Display(resourceVersion, "resourceVersion");
            _ds.Display(digest, "digest");
            _ds.Display(url, "url");
            _ds.Display(size, "size");
            _ds.Display(name, "name");
            _ds.Display(desc, "desc");
            _ds.Display(uniAvatarVersion, "uniAvatarVersion");
            _ds.Display(lastUpdateTime, "lastUpdateTime");
            _ds.Display(forceUpdate, "forceUpdate");
            _ds.Display(platform, "platform");
        }
    }
}
