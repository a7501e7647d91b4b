/*
 * Sends a command to a bot in a scene, encoding the bot id, the scene and a nested command struct
 * as Jce tags 0, 1 and 2.
 */
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniSendActionRequest : JceStruct
	{
		
		private int _botId = default(int);
		private int _scene = default(int);
		
		
		public UniSendActionRequest()
		{

		}
		
		
		
		public LinkageCommandInfo commandInfo{get;set;}
		
		
		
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
		
		public override void WriteTo(JceOutputStream _os) 
		{
			// commandInfo is declared before the integers but written last. Its position on the
			// wire is set by tag 2, not by declaration order.
			_os.Write(this.botId, 0);
			_os.Write(this.scene, 1);
			_os.Write(this.commandInfo, 2);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			this.botId = _is.Read(this.botId, 0, true);
			this.scene = _is.Read(this.scene, 1, true);
			this.commandInfo = (LinkageCommandInfo) _is.Read(this.commandInfo, 2, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.botId, "botId");
			_jd.Display(this.scene, "scene");
			_jd.Display(this.commandInfo, "commandInfo");
		}
	}
}
