/*
 * Asks for the next message for a bot in a given scene and media type, encoded as Jce tags 0, 1
 * and 2.
 */
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniGetNextMsgRequest : JceStruct
	{
		
		private int _botId = default(int);
		private int _scene = default(int);
		private int _mediaType = default(int);
		
		
		public UniGetNextMsgRequest()
		{

		}
		
		
		public int botId
		{
			get
			{
				return this._botId;
			}
			set
			{
				this._botId = value;
			}
		}
		
		
		public int scene
		{
			get
			{
				return this._scene;
			}
			set
			{
				this._scene = value;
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
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.botId, 0);
			_os.Write(this.scene, 1);
			_os.Write(this.mediaType, 2);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// The bot id and the scene are required on read. The media type at tag 2 is optional
			// and stays 0 on a fresh instance when absent.
			this.botId = _is.Read(this.botId, 0, true);
			this.scene = _is.Read(this.scene, 1, true);
			this.mediaType = _is.Read(this.mediaType, 2, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.botId, "botId");
			_jd.Display(this.scene, "scene");
			_jd.Display(this.mediaType, "mediaType");
		}
	}
}
