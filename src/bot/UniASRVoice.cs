/*
 * Holds one chunk of a voice stream for speech recognition and converts it to and from the tagged
 * Jce binary form. WriteTo emits the ten values under tags 0 to 9, and ReadFrom reads them back
 * under the same tags. Display renders them as labelled text in that same order. WriteTo and
 * ReadFrom must agree on the tag of every field, or a round trip puts values into the wrong
 * members. The first four tags are read as required. Tags 4 to 9 are optional, so a missing tag
 * leaves the value the instance already holds.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;
 
namespace bot
{	
	public sealed  class UniASRVoice : JceStruct
	{
		
		private string _voiceId = string.Empty;
		private long _seq = default(long);
		private long _offset = default(long);
		private int _isEnd = default(int);
		private long _length = default(long);
		private int _fmt = default(int);
		private int _fileType = default(int);
		/// <summary>
		/// Sample rate and bit depth start at 16000 and 16. ReadFrom passes the current value in as
		/// the default, so a chunk read without tags 8 or 9 still reports 16000 samples per second
		/// and 16 bits per sample.
		/// </summary>
		private int _samplesPerSec = 16000;
		private int _bitsPerSample = 16;
		
		
		public UniASRVoice()
		{

		}
		
		
		public string voiceId
		{
			get
			{
				return this._voiceId;
			}
			set
			{
				this._voiceId = value;
			}
		}
		
		
		public long seq
		{
			get
			{
				return this._seq;
			}
			set
			{
				this._seq = value;
			}
		}
		
		
		public long offset
		{
			get
			{
				return this._offset;
			}
			set
			{
				this._offset = value;
			}
		}
		
		
		public int isEnd
		{
			get
			{
				return this._isEnd;
			}
			set
			{
				this._isEnd = value;
			}
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public List<byte> data{get;set;}
		
		
		
		public long length
		{
			get
			{
				return this._length;
			}
			set
			{
				this._length = value;
			}
		}
		
		
		public int fmt
		{
			get
			{
				return this._fmt;
			}
			set
			{
				this._fmt = value;
			}
		}
		
		
		public int fileType
		{
			get
			{
				return this._fileType;
			}
			set
			{
				this._fileType = value;
			}
		}
		
		
		public int samplesPerSec
		{
			get
			{
				return this._samplesPerSec;
			}
			set
			{
				this._samplesPerSec = value;
			}
		}
		
		
		public int bitsPerSample
		{
			get
			{
				return this._bitsPerSample;
			}
			set
			{
				this._bitsPerSample = value;
			}
		}
		
		public override void WriteTo(JceOutputStream _os) 
		{
			// Each Write pairs a value with a fixed tag number. These numbers are the wire
			// contract with ReadFrom and with any data already stored, so they must not be
			// renumbered or swapped between fields.
			_os.Write(this.voiceId, 0);
			_os.Write(this.seq, 1);
			_os.Write(this.offset, 2);
			_os.Write(this.isEnd, 3);
			_os.Write(this.data, 4);
			_os.Write(this.length, 5);
			_os.Write(this.fmt, 6);
			_os.Write(this.fileType, 7);
			_os.Write(this.samplesPerSec, 8);
			_os.Write(this.bitsPerSample, 9);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// The true flag on tags 0 to 3 marks voiceId, seq, offset and isEnd as required. A
			// stream that lacks one of them is not accepted as a chunk, while tags 4 to 9 may be
			// absent.
			this.voiceId = _is.Read(this.voiceId, 0, true);
			this.seq = _is.Read(this.seq, 1, true);
			this.offset = _is.Read(this.offset, 2, true);
			this.isEnd = _is.Read(this.isEnd, 3, true);
			// Read hands back an object, so the cast fixes the type of the audio payload as a list
			// of bytes.
			this.data = (List<byte>)_is.Read(this.data, 4, false);
			this.length = _is.Read(this.length, 5, false);
			this.fmt = _is.Read(this.fmt, 6, false);
			this.fileType = _is.Read(this.fileType, 7, false);
			this.samplesPerSec = _is.Read(this.samplesPerSec, 8, false);
			this.bitsPerSample = _is.Read(this.bitsPerSample, 9, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.voiceId, "voiceId");
			_jd.Display(this.seq, "seq");
			_jd.Display(this.offset, "offset");
			_jd.Display(this.isEnd, "isEnd");
			_jd.Display(this.data, "data");
			_jd.Display(this.length, "length");
			_jd.Display(this.fmt, "fmt");
			_jd.Display(this.fileType, "fileType");
			_jd.Display(this.samplesPerSec, "samplesPerSec");
			_jd.Display(this.bitsPerSample, "bitsPerSample");
		}
	}
}
