using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AudioPlayInfo : JceStruct
	{

		private int _contentType;

		private string _audioListId = string.Empty;

		private string _audioId = string.Empty;

		private int _playMode;

		private int _volumeValue;

		private int _progress;

		public int contentType
		{
			get
			{
				return this._contentType;
			}
			set
			{
				this._contentType = value;
			}
		}

		public string audioListId
		{
			get
			{
				return this._audioListId;
			}
			set
			{
				this._audioListId = value;
			}
		}

		public string audioId
		{
			get
			{
				return this._audioId;
			}
			set
			{
				this._audioId = value;
			}
		}

		public int playMode
		{
			get
			{
				return this._playMode;
			}
			set
			{
				this._playMode = value;
			}
		}

		public int volumeValue
		{
			get
			{
				return this._volumeValue;
			}
			set
			{
				this._volumeValue = value;
			}
		}

		public int progress
		{
			get
			{
				return this._progress;
			}
			set
			{
				this._progress = value;
			}
		}

		public override void WriteTo(JceOutputStream _os)
		{
			// contentType is tag 0 and is written first. It is the one field ReadFrom treats as
			// required.
			_os.Write(this.contentType, 0);
			_os.Write(this.audioListId, 1, false);
			_os.Write(this.audioId, 2, false);
			_os.Write(this.playMode, 3);
			_os.Write(this.volumeValue, 4);
			_os.Write(this.progress, 5);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.contentType = _is.Read(this.contentType, 0, true);
			// The remaining five tags are optional. Each Read returns the value passed in when its
			// tag is missing, so an empty string or 0 stays in place on a fresh instance.
			this.audioListId = _is.Read(this.audioListId, 1, false);
			this.audioId = _is.Read(this.audioId, 2, false);
			this.playMode = _is.Read(this.playMode, 3, false);
			this.volumeValue = _is.Read(this.volumeValue, 4, false);
			this.progress = _is.Read(this.progress, 5, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.contentType, "contentType");
			jceDisplayer.Display(this.audioListId, "audioListId");
			jceDisplayer.Display(this.audioId, "audioId");
			jceDisplayer.Display(this.playMode, "playMode");
			jceDisplayer.Display(this.volumeValue, "volumeValue");
			jceDisplayer.Display(this.progress, "progress");
		}
	}
}
