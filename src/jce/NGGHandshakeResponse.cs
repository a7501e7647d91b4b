/*
 * Carries four integer values that answer a handshake, serialized under tags 0 to 3 and read back
 * under the same tags. All four are written every time.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGHandshakeResponse</summary>
	public sealed class NGGHandshakeResponse : JceStruct
	{
		public NGGHandshakeResponse() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(ret, 0);
			_os.Write(reconnectCount, 1);
			_os.Write(reconnectInterval, 2);
			_os.Write(heartbeatInterval, 3);
		}

		/// <summary>
		/// All four reads pass false as the required flag. This differs from most structs in this
		/// set, which mark at least tag 0 as required.
		/// </summary>
		public override void ReadFrom(JceInputStream _is)
		{
			ret = _is.Read(ret, 0, false);
			reconnectCount = _is.Read(reconnectCount, 1, false);
			reconnectInterval = _is.Read(reconnectInterval, 2, false);
			heartbeatInterval = _is.Read(heartbeatInterval, 3, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(ret, "ret");
			_ds.Display(reconnectCount, "reconnectCount");
			_ds.Display(reconnectInterval, "reconnectInterval");
			_ds.Display(heartbeatInterval, "heartbeatInterval");
		}

		/// <summary>域 ret</summary>
		public int ret { get; set; }

		/// <summary>域 reconnectCount</summary>
		public int reconnectCount { get; set; }

		/// <summary>域 reconnectInterval</summary>
		public int reconnectInterval { get; set; }

		/// <summary>域 heartbeatInterval</summary>
		public int heartbeatInterval { get; set; }
	}
}
