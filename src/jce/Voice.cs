/*
 * Describes a piece of speech output as text, a link, a format number and a delay, carried as Jce
 * tags 0 to 3 in declaration order.
 */
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class Voice : JceStruct
	{
		
		private string _tts = string.Empty;
		private string _url = string.Empty;
		private int _formatType = default(int);
		private int _delayTime = default(int);
		
		
		public Voice()
		{

		}
		
		
		public string tts
		{
			get
			{
				return this._tts;
			}
			set
			{
				this._tts = value;
			}
		}
		
		
		public string url
		{
			get
			{
				return this._url;
			}
			set
			{
				this._url = value;
			}
		}
		
		
		public int formatType
		{
			get
			{
				return this._formatType;
			}
			set
			{
				this._formatType = value;
			}
		}
		
		
		public int delayTime
		{
			get
			{
				return this._delayTime;
			}
			set
			{
				this._delayTime = value;
			}
		}
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.tts, 0);
			_os.Write(this.url, 1);
			_os.Write(this.formatType, 2);
			_os.Write(this.delayTime, 3);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// All four tags are optional. A Voice read from an empty struct keeps empty strings
			// for tts and url, and 0 for formatType and delayTime.
			this.tts = _is.Read(this.tts, 0, false);
			this.url = _is.Read(this.url, 1, false);
			this.formatType = _is.Read(this.formatType, 2, false);
			this.delayTime = _is.Read(this.delayTime, 3, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.tts, "tts");
			_jd.Display(this.url, "url");
			_jd.Display(this.formatType, "formatType");
			_jd.Display(this.delayTime, "delayTime");
		}
	}
}
