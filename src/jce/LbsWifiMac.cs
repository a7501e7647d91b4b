/*
 * Pairs a string with an integer signal value and serializes them under tags 0 and 1.
 */
using Wup.Jce;
using System.Text;

namespace jce{
	public sealed class LbsWifiMac : JceStruct
	{
		public LbsWifiMac()
		{
		}

		public string mac
		{
			get
			{
				return this._mac;
			}
			set
			{
				this._mac = value;
			}
		}

		public int rssi
		{
			get
			{
				return this._rssi;
			}
			set
			{
				this._rssi = value;
			}
		}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.mac, 0, false);
			_os.Write(this.rssi, 1);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.mac = _is.Read(this.mac, 0, true);
			this.rssi = _is.Read(this.rssi, 1, true);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.mac, "mac");
			_jd.Display(this.rssi, "rssi");
		}
		/// <summary>
		/// Starts as an empty string rather than null, so a new instance has a non-null mac before
		/// any ReadFrom.
		/// </summary>
		private string _mac = string.Empty;

		private int _rssi;
	}
}
