/*
 * Describes a chat card as a show flag, a title, an icon link, a has-next flag and a media type,
 * id and info. These travel as Jce tags 0 to 6, in declaration order.
 */
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniChatCardInfo : JceStruct
	{
		
		private int _needShow = default(int);
		private string _title = string.Empty;
		private string _iconUrl = string.Empty;
		/// <summary>
		/// hasNext is the only boolean in the struct. It is written at tag 3, where the
		/// neighbouring tags hold integers and strings.
		/// </summary>
		private bool _hasNext = default(bool);
		private int _mediaType = default(int);
		private string _mediaId = string.Empty;
		private string _mediaInfo = string.Empty;
		
		
		public UniChatCardInfo()
		{

		}
		
		
		public int needShow
		{
			get
			{
				return this._needShow;
			}
			set
			{
				this._needShow = value;
			}
		}
		
		
		public string title
		{
			get
			{
				return this._title;
			}
			set
			{
				this._title = value;
			}
		}
		
		
		public string iconUrl
		{
			get
			{
				return this._iconUrl;
			}
			set
			{
				this._iconUrl = value;
			}
		}
		
		
		public bool hasNext
		{
			get
			{
				return this._hasNext;
			}
			set
			{
				this._hasNext = value;
			}
		}
		
		
		public int mediaType
		{
			get
			{
				return this._mediaType;
			}
			set
			{
				this._mediaType = value;
			}
		}
		
		
		public string mediaId
		{
			get
			{
				return this._mediaId;
			}
			set
			{
				this._mediaId = value;
			}
		}
		
		
		public string mediaInfo
		{
			get
			{
				return this._mediaInfo;
			}
			set
			{
				this._mediaInfo = value;
			}
		}
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.needShow, 0);
			_os.Write(this.title, 1);
			_os.Write(this.iconUrl, 2);
			_os.Write(this.hasNext, 3);
			_os.Write(this.mediaType, 4);
			_os.Write(this.mediaId, 5);
			_os.Write(this.mediaInfo, 6);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// Every tag is optional. A card read from an empty struct keeps 0, false and empty
			// strings, which are the field initializers of a new instance.
			this.needShow = _is.Read(this.needShow, 0, false);
			this.title = _is.Read(this.title, 1, false);
			this.iconUrl = _is.Read(this.iconUrl, 2, false);
			this.hasNext = _is.Read(this.hasNext, 3, false);
			this.mediaType = _is.Read(this.mediaType, 4, false);
			this.mediaId = _is.Read(this.mediaId, 5, false);
			this.mediaInfo = _is.Read(this.mediaInfo, 6, false);
		}
		
		
		/// <summary>
		/// Display labels each value with its property name, in tag order. This matches the order
		/// of WriteTo and ReadFrom.
		/// </summary>
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.needShow, "needShow");
			_jd.Display(this.title, "title");
			_jd.Display(this.iconUrl, "iconUrl");
			_jd.Display(this.hasNext, "hasNext");
			_jd.Display(this.mediaType, "mediaType");
			_jd.Display(this.mediaId, "mediaId");
			_jd.Display(this.mediaInfo, "mediaInfo");
		}
	}
}
