/*
 * Holds the fields of a handshake message and converts them to and from the Jce tagged binary
 * format through JceOutputStream and JceInputStream. WriteTo emits the thirteen fields under tags
 * 0 to 12 in ascending order. ReadFrom reads them back under the same tags, and Display prints
 * them by name in that same order. The tag number is what links a written field to the one read
 * back, so WriteTo and ReadFrom must keep the same number for each field. On read, only deviceId,
 * net and areacode are marked required.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGHandshake</summary>
	public sealed class NGGHandshake : JceStruct
	{
		public NGGHandshake() {}

		/// <summary>
		/// Every field is written, optional ones included. The casts choose the stream overload for
		/// each kind of value: a nested struct, a byte list passed as object, or a dictionary.
		/// </summary>
		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(deviceId, 0, false);
			_os.Write(alias, 1, false);
			_os.Write(account, 2, false);
			_os.Write((JceStruct) ticket, 3);
			_os.Write(qua, 4, false);
			_os.Write((JceStruct) net, 5);
			_os.Write(areacode, 6);
			_os.Write((JceStruct) androidTerminal, 7);
			_os.Write((JceStruct) terminalExtra, 8);
			_os.Write((JceStruct) iosTerminal, 9);
			_os.Write(lastMsgId, 10, false);
			_os.Write((object) lastMsgContext, 11);
			_os.Write((IDictionary) extra, 12);
		}

		/// <summary>
		/// The third argument is the required flag. It is true only for tags 0, 5 and 6, and every
		/// other tag is read as optional. Each call passes the field's current value along with the
		/// tag.
		/// </summary>
		public override void ReadFrom(JceInputStream _is)
		{
			deviceId = _is.Read(deviceId, 0, true);
			alias = _is.Read(alias, 1, false);
			account = _is.Read(account, 2, false);
			ticket = (Ticket) _is.Read(ticket, 3, false);
			qua = _is.Read(qua, 4, false);
			net = (Net) _is.Read(net, 5, true);
			areacode = _is.Read(areacode, 6, true);
			androidTerminal = (AndroidTerminal) _is.Read(androidTerminal, 7, false);
			terminalExtra = (TerminalExtra) _is.Read(terminalExtra, 8, false);
			iosTerminal = (IOSTerminal) _is.Read(iosTerminal, 9, false);
			lastMsgId = _is.Read(lastMsgId, 10, false);
			lastMsgContext = (List<byte>) _is.Read(lastMsgContext, 11, false);
			extra = (Dictionary<string, List<byte>>) _is.Read(extra, 12, false);
		}

		/// <summary>
		/// Display walks the fields in tag order, using the property names as labels, and writes
		/// them through a JceDisplayer at the given nesting level.
		/// </summary>
		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(deviceId, "deviceId");
			_ds.Display(alias, "alias");
			_ds.Display(account, "account");
			_ds.Display(ticket, "ticket");
			_ds.Display(qua, "qua");
			_ds.Display(net, "net");
			_ds.Display(areacode, "areacode");
			_ds.Display(androidTerminal, "androidTerminal");
			_ds.Display(terminalExtra, "terminalExtra");
			_ds.Display(iosTerminal, "iosTerminal");
			_ds.Display(lastMsgId, "lastMsgId");
			_ds.Display(lastMsgContext, "lastMsgContext");
			_ds.Display(extra, "extra");
		}

		/// <summary>
		/// The string fields start as string.Empty, so they return "" rather than null before being
		/// set. The nested struct, list and dictionary properties start as null.
		/// </summary>
		private string _deviceId = string.Empty;
		/// <summary>域 deviceId</summary>
		public string deviceId { get { return _deviceId; } set { _deviceId = value; } }

		private string _alias = string.Empty;
		/// <summary>域 alias</summary>
		public string alias { get { return _alias; } set { _alias = value; } }

		private string _account = string.Empty;
		/// <summary>域 account</summary>
		public string account { get { return _account; } set { _account = value; } }

		/// <summary>域 ticket</summary>
		public Ticket ticket { get; set; }

		private string _qua = string.Empty;
		/// <summary>域 qua</summary>
		public string qua { get { return _qua; } set { _qua = value; } }

		/// <summary>域 net</summary>
		public Net net { get; set; }

		/// <summary>域 areacode</summary>
		public long areacode { get; set; }

		/// <summary>域 androidTerminal</summary>
		public AndroidTerminal androidTerminal { get; set; }

		/// <summary>域 terminalExtra</summary>
		public TerminalExtra terminalExtra { get; set; }

		/// <summary>域 iosTerminal</summary>
		public IOSTerminal iosTerminal { get; set; }

		private string _lastMsgId = string.Empty;
		/// <summary>域 lastMsgId</summary>
		public string lastMsgId { get { return _lastMsgId; } set { _lastMsgId = value; } }

		/// <summary>域 lastMsgContext</summary>
		public List<byte> lastMsgContext { get; set; }

		/// <summary>域 extra</summary>
		public Dictionary<string, List<byte>> extra { get; set; }
	}
}
