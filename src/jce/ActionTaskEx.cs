/*
 * Defines a serializable message whose ten fields each have a fixed numeric tag, 0 through 9, used
 * by WriteTo and ReadFrom, while Display prints them by name as text.
 */
namespace jce
{
	public sealed class ActionTaskEx : Wup.Jce.JceStruct
	{
		public ActionTaskEx()
		{
		}

		private int _schema;

		/// <summary>
		/// 协议类型
		/// </summary>
		public int schema
		{
			get { return _schema; }
			set { _schema = value; }
		}


		/// <summary>
		/// String fields start as string.Empty, while the list and object properties have no
		/// initializer and start null.
		/// </summary>
		private string _voiceText = string.Empty;

		/// <summary>
		/// 文本信息
		/// </summary>
		public string voiceText
		{
			get { return _voiceText; }
			set { _voiceText = value; }
		}


		private int _isAskMore;

		/// <summary>
		/// 是否可多轮对话
		/// </summary>
		public int isAskMore
		{
			get { return _isAskMore; }
			set { _isAskMore = value; }
		}

		/// <summary>
		/// Item列表
		/// </summary>
		public System.Collections.Generic.List<VoicePlayItem> voicePlayList { get; set; }

		/// <summary>
		/// 扩展字段
		/// </summary>
		public System.Collections.Generic.List<byte> extra { get; set; }

		/// <summary>
		/// 联动信息
		/// </summary>
		public LinkageCommandInfo commandInfo { get; set; }

		private string _intent = string.Empty;

		/// <summary>
		/// 意图
		/// </summary>
		public string intent
		{
			get { return _intent; }
			set { _intent = value; }
		}

		/// <summary>
		/// 卡片
		/// </summary>
		public UniChatCardInfo cardInfo { get; set; }

		private string _showInfo = string.Empty;

		/// <summary>
		/// 拍摄扶正bounds
		/// </summary>
		public string showInfo
		{
			get { return _showInfo; }
			set { _showInfo = value; }
		}

		private int _chatEmotion;

		/// <summary>
		/// 表情ID，优先级: serverId > id  (保留，目前不使用)
		/// </summary>
		public int chatEmotion
		{
			get { return _chatEmotion; }
			set { _chatEmotion = value; }
		}


		/// <summary>
		/// Tags are the wire contract: changing or reusing a tag breaks exchange with data already
		/// written under the old numbering, and a new field needs an unused tag here and in
		/// ReadFrom.
		/// </summary>
		public override void WriteTo(Wup.Jce.JceOutputStream _os)
		{
			_os.Write(schema, 0);
			_os.Write(voiceText, 1, false);
			_os.Write(isAskMore, 2);
			_os.Write(voicePlayList, 3);
			_os.Write(extra, 4);
			_os.Write(commandInfo, 5);
			_os.Write(intent, 6, false);
			_os.Write(cardInfo, 7);
			_os.Write(showInfo, 8, false);
			_os.Write(chatEmotion, 9);
		}

		public override void ReadFrom(Wup.Jce.JceInputStream _is)
		{
			// Fields are read with the same tags WriteTo uses, so each value lands in the property
			// it was written from.
			schema = _is.Read(schema, 0, false);
			voiceText = _is.Read(voiceText, 1, false);
			isAskMore = _is.Read(isAskMore, 2, false);
			// The result of Read is cast to the property's declared type for list and struct
			// fields.
			voicePlayList = (System.Collections.Generic.List<VoicePlayItem>) _is.Read(voicePlayList, 3, false);
			extra = (System.Collections.Generic.List<byte>) _is.Read(extra, 4, false);
			commandInfo = (LinkageCommandInfo) _is.Read(commandInfo, 5, false);
			intent = _is.Read(intent, 6, false);
			cardInfo = (UniChatCardInfo) _is.Read(cardInfo, 7, false);
			showInfo = _is.Read(showInfo, 8, false);
			chatEmotion = _is.Read(chatEmotion, 9, false);
		}

		public override void Display(System.Text.StringBuilder _os, int _level)
		{
			// Display writes each field in tag order under its property name, at the given nesting
			// level.
			Wup.Jce.JceDisplayer _ds = new Wup.Jce.JceDisplayer(_os, _level);
			_ds.Display(schema, "schema");
			_ds.Display(voiceText, "voiceText");
			_ds.Display(isAskMore, "isAskMore");
			_ds.Display(voicePlayList, "voicePlayList");
			_ds.Display(extra, "extra");
			_ds.Display(commandInfo, "commandInfo");
			_ds.Display(intent, "intent");
			_ds.Display(cardInfo, "cardInfo");
			_ds.Display(showInfo, "showInfo");
			_ds.Display(chatEmotion, "chatEmotion");
		}
	}
}
