/*
 * Carries the full reply to a sent chat message in Jce tags 0 to 13. Besides the result code,
 * message and content list, it holds recognized text, a final-result flag, the bot id and scene, a
 * command, an ask-more flag, a card, a schema number, an intent, display text and an action task.
 * WriteTo and ReadFrom visit the tags in ascending order. Display lists the values in that same
 * order with their names.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniSendMsgResponse : JceStruct
	{
		
		private int _ret = default(int);
		private string _msg = string.Empty;
		/// <summary>
		/// The scalar fields start at 0 or an empty string. Because every optional tag keeps the
		/// current value when absent, these are the values a fresh instance reports for tags
		/// missing from the reply.
		/// </summary>
		private int _isFinalRes = default(int);
		private string _asrText = string.Empty;
		private int _botId = default(int);
		private int _scene = default(int);
		private int _wantAskMore = default(int);
		private int _schema = default(int);
		private string _intent = string.Empty;
		private string _showInfo = string.Empty;

		
		public UniSendMsgResponse()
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
		
		
		
		public int isFinalRes
		{
			get
			{
				return this._isFinalRes;
			}
			set
			{
				this._isFinalRes = value;
			}
		}
		
		
		public string asrText
		{
			get
			{
				return this._asrText;
			}
			set
			{
				this._asrText = value;
			}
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
		
		
		public LinkageCommandInfo commandInfo{get;set;}
		
		
		
		public int wantAskMore
		{
			get
			{
				return this._wantAskMore;
			}
			set
			{
				this._wantAskMore = value;
			}
		}
		
		
		public UniChatCardInfo cardInfo{get;set;}
		
		
		
		public int schema
		{
			get
			{
				return this._schema;
			}
			set
			{
				this._schema = value;
			}
		}
		
		
		public string intent
		{
			get
			{
				return this._intent;
			}
			set
			{
				this._intent = value;
			}
		}
		
		
		public string showInfo
		{
			get
			{
				return this._showInfo;
			}
			set
			{
				this._showInfo = value;
			}
		}
		
		
		public ActionTaskEx actionTask{get;set;}
		
		
		
		
		public override void WriteTo(JceOutputStream _os) 
		{
			// Tags run from 0 to 13 with no gaps. Adding a member means taking the next free
			// number, never reusing one, so that data written earlier still decodes.
			_os.Write(this.ret, 0);
			_os.Write(this.msg, 1);
			_os.Write(this.contents, 2);
			_os.Write(this.isFinalRes, 3);
			_os.Write(this.asrText, 4);
			_os.Write(this.botId, 5);
			_os.Write(this.scene, 6);
			_os.Write(this.commandInfo, 7);
			_os.Write(this.wantAskMore, 8);
			_os.Write(this.cardInfo, 9);
			_os.Write(this.schema, 10);
			_os.Write(this.intent, 11);
			_os.Write(this.showInfo, 12);
			_os.Write(this.actionTask, 13);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// ret is required at tag 0, and tags 1 to 4 are optional.
			this.ret = _is.Read(this.ret, 0, true);
			this.msg = _is.Read(this.msg, 1, false);
			this.contents = (List<ChatMsgContent>)_is.Read(this.contents, 2, false);
			this.isFinalRes = _is.Read(this.isFinalRes, 3, false);
			this.asrText = _is.Read(this.asrText, 4, false);
			// botId and scene at tags 5 and 6 are required even though the tags before them are
			// optional. A reply that has a result code but lacks either one is not accepted.
			this.botId = _is.Read(this.botId, 5, true);
			this.scene = _is.Read(this.scene, 6, true);
			// The nested command, card and action task are each cast from the returned object and
			// decoded through their own ReadFrom. Tags 7 to 13 are all optional.
			this.commandInfo = (LinkageCommandInfo) _is.Read(this.commandInfo, 7, false);
			this.wantAskMore = _is.Read(this.wantAskMore, 8, false);
			this.cardInfo = (UniChatCardInfo) _is.Read(this.cardInfo, 9, false);
			this.schema = _is.Read(this.schema, 10, false);
			this.intent = _is.Read(this.intent, 11, false);
			this.showInfo = _is.Read(this.showInfo, 12, false);
			this.actionTask = (ActionTaskEx) _is.Read(this.actionTask, 13, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.ret, "ret");
			_jd.Display(this.msg, "msg");
			_jd.Display(this.contents, "contents");
			_jd.Display(this.isFinalRes, "isFinalRes");
			_jd.Display(this.asrText, "asrText");
			_jd.Display(this.botId, "botId");
			_jd.Display(this.scene, "scene");
			_jd.Display(this.commandInfo, "commandInfo");
			_jd.Display(this.wantAskMore, "wantAskMore");
			_jd.Display(this.cardInfo, "cardInfo");
			_jd.Display(this.schema, "schema");
			_jd.Display(this.intent, "intent");
			_jd.Display(this.showInfo, "showInfo");
			_jd.Display(this.actionTask, "actionTask");
		}
	}
}
