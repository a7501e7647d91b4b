/*
 * Sends one chat message for a bot in a scene, with optional location data. These are encoded as
 * Jce tags 0 to 3, with the nested message first.
 */
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniSendMsgRequest : JceStruct
	{
		
		private int _botId = default(int);
		private int _scene = default(int);
		
		
		public UniSendMsgRequest()
		{

		}
		
		
		public ChatMsgContent msg{get;set;}
		
		
		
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
		
		
		public LbsData lbsData{get;set;}
		
		
		
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.msg, 0);
			_os.Write(this.botId, 1);
			_os.Write(this.scene, 2);
			_os.Write(this.lbsData, 3);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// The message struct, the bot id and the scene are all required. Only the location
			// data at tag 3 may be absent.
			this.msg = (ChatMsgContent) _is.Read(this.msg, 0, true);
			this.botId = _is.Read(this.botId, 1, true);
			this.scene = _is.Read(this.scene, 2, true);
			this.lbsData = (LbsData) _is.Read(this.lbsData, 3, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.msg, "msg");
			_jd.Display(this.botId, "botId");
			_jd.Display(this.scene, "scene");
			_jd.Display(this.lbsData, "lbsData");
		}
	}
}
