/*
 * Holds four strings and a Ticket under tags 0 to 4. ReadFrom marks all four strings as required
 * and only the ticket as optional.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGRequestUserInfoHeader</summary>
	public sealed class NGGRequestUserInfoHeader : JceStruct
	{
		public NGGRequestUserInfoHeader() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(deviceId, 0, false);
			_os.Write(account, 1, false);
			// These tags differ from NGGHandshake. Here account is tag 1 and aliasName is tag 2,
			// the reverse of the handshake, where alias is tag 1 and account is tag 2. Values
			// therefore cannot be matched across the two by tag number.
			_os.Write(aliasName, 2, false);
			_os.Write(qua, 3, false);
			_os.Write((JceStruct) ticket, 4);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			deviceId = _is.Read(deviceId, 0, true);
			account = _is.Read(account, 1, true);
			aliasName = _is.Read(aliasName, 2, true);
			qua = _is.Read(qua, 3, true);
			ticket = (Ticket) _is.Read(ticket, 4, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(deviceId, "deviceId");
			_ds.Display(account, "account");
			_ds.Display(aliasName, "aliasName");
			_ds.Display(qua, "qua");
			_ds.Display(ticket, "ticket");
		}

		/// <summary>
		/// All four strings start as string.Empty, and ticket starts as null.
		/// </summary>
		private string _deviceId = string.Empty;
		/// <summary>域 deviceId</summary>
		public string deviceId { get { return _deviceId; } set { _deviceId = value; } }

		private string _account = string.Empty;
		/// <summary>域 account</summary>
		public string account { get { return _account; } set { _account = value; } }

		private string _aliasName = string.Empty;
		/// <summary>域 aliasName</summary>
		public string aliasName { get { return _aliasName; } set { _aliasName = value; } }

		private string _qua = string.Empty;
		/// <summary>域 qua</summary>
		public string qua { get { return _qua; } set { _qua = value; } }

		/// <summary>域 ticket</summary>
		public Ticket ticket { get; set; }
	}
}
