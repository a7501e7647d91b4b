/*
 * Returns the next message as a result code, a text message, a list of chat contents and three
 * nested structs for a command, a card and an action task. These travel as Jce tags 0 to 5.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniGetNextMsgResponse : JceStruct
	{
		
		private int _ret = default(int);
		private string _msg = string.Empty;
		
		
		public UniGetNextMsgResponse()
		{

		}
		
		
		public int ret
		{
			get
			{
				return this._ret;
			}
			set
			{
				this._ret = value;
			}
		}
		
		
		public string msg
		{
			get
			{
				return this._msg;
			}
			set
			{
				this._msg = value;
			}
		}
		
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public List<ChatMsgContent> contents{get;set;}
		
		
		
		public LinkageCommandInfo commandInfo{get;set;}
		
		
		
		public UniChatCardInfo cardInfo{get;set;}
		
		
		
		public ActionTaskEx actionTask{get;set;}
		
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.ret, 0);
			_os.Write(this.msg, 1);
			_os.Write(this.contents, 2);
			_os.Write(this.commandInfo, 3);
			_os.Write(this.cardInfo, 4);
			_os.Write(this.actionTask, 5);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// Only ret is required. A reply can carry just the result code and leave every other
			// member at its prior value.
			this.ret = _is.Read(this.ret, 0, true);
			this.msg = _is.Read(this.msg, 1, false);
			// The contents list and the three nested structs are cast from the object that Read
			// returns. Each struct is decoded through its own ReadFrom.
			this.contents = (List<ChatMsgContent>)_is.Read(this.contents, 2, false);
			this.commandInfo = (LinkageCommandInfo) _is.Read(this.commandInfo, 3, false);
			this.cardInfo = (UniChatCardInfo) _is.Read(this.cardInfo, 4, false);
			this.actionTask = (ActionTaskEx) _is.Read(this.actionTask, 5, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.ret, "ret");
			_jd.Display(this.msg, "msg");
			_jd.Display(this.contents, "contents");
			_jd.Display(this.commandInfo, "commandInfo");
			_jd.Display(this.cardInfo, "cardInfo");
			_jd.Display(this.actionTask, "actionTask");
		}
	}
}
