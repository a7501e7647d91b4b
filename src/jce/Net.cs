/*
 * Holds eight network-related fields under tags 0 to 7, written in tag order and read back under
 * the same tags. ReadFrom requires netType and nacMode and treats the rest as optional. Net is
 * embedded in NGGHandshake at tag 5 and in NGGRequestBodyBase at tag 0, and both of those read it
 * as required.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 Net</summary>
	public sealed class Net : JceStruct
	{
		public Net() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(netType, 0);
			_os.Write(nacMode, 1);
			_os.Write(ipType, 2);
			_os.Write(extNetworkOperator, 3, false);
			_os.Write(extNetworkType, 4);
			// isWap and netType are bytes, while nacMode and extNetworkType are ints. The stream
			// overload follows each property's declared type.
			_os.Write(isWap, 5);
			_os.Write(wifiSsid, 6, false);
			_os.Write(wifiBssid, 7, false);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			netType = _is.Read(netType, 0, true);
			nacMode = _is.Read(nacMode, 1, true);
			ipType = _is.Read(ipType, 2, false);
			extNetworkOperator = _is.Read(extNetworkOperator, 3, false);
			extNetworkType = _is.Read(extNetworkType, 4, false);
			isWap = _is.Read(isWap, 5, false);
			wifiSsid = _is.Read(wifiSsid, 6, false);
			wifiBssid = _is.Read(wifiBssid, 7, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(netType, "netType");
			_ds.Display(nacMode, "nacMode");
			_ds.Display(ipType, "ipType");
			_ds.Display(extNetworkOperator, "extNetworkOperator");
			_ds.Display(extNetworkType, "extNetworkType");
			_ds.Display(isWap, "isWap");
			_ds.Display(wifiSsid, "wifiSsid");
			_ds.Display(wifiBssid, "wifiBssid");
		}

		/// <summary>域 netType</summary>
		public byte netType { get; set; }

		/// <summary>域 nacMode</summary>
		public int nacMode { get; set; }

		/// <summary>
		/// ipType starts at 2 instead of 0, so a fresh Net writes 2 under tag 2 unless a caller
		/// changes it.
		/// </summary>
		private byte _ipType = 2;
		/// <summary>域 ipType</summary>
		public byte ipType { get { return _ipType; } set { _ipType = value; } }

		/// <summary>
		/// The three string fields start as string.Empty rather than null.
		/// </summary>
		private string _extNetworkOperator = string.Empty;
		/// <summary>域 extNetworkOperator</summary>
		public string extNetworkOperator { get { return _extNetworkOperator; } set { _extNetworkOperator = value; } }

		/// <summary>域 extNetworkType</summary>
		public int extNetworkType { get; set; }

		/// <summary>域 isWap</summary>
		public byte isWap { get; set; }

		private string _wifiSsid = string.Empty;
		/// <summary>域 wifiSsid</summary>
		public string wifiSsid { get { return _wifiSsid; } set { _wifiSsid = value; } }

		private string _wifiBssid = string.Empty;
		/// <summary>域 wifiBssid</summary>
		public string wifiBssid { get { return _wifiBssid; } set { _wifiBssid = value; } }
	}
}
