/*
 * Holds fourteen reply header fields and serializes them under tags 0 to 10 and 12 to 14. Tag 11
 * is not used, so the tag numbers are not contiguous. ReadFrom requires requestId, areacode and
 * ret and treats the rest as optional. Some fields share names with fields in NGGRequestHeader but
 * sit under different tags. For example, bodyDataFlag is tag 1 in the request header and tag 5
 * here.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGResponseHeader</summary>
	public sealed class NGGResponseHeader : JceStruct
	{
		public NGGResponseHeader() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(requestId, 0);
			_os.Write(areacode, 1);
			_os.Write(ret, 2);
			_os.Write(deviceId, 3, false);
			_os.Write(clientIP, 4, false);
			_os.Write(bodyDataFlag, 5);
			_os.Write(dictVersion, 6, false);
			_os.Write(compressVer, 7);
			// decompressSize is a long and compressVer an int, the same types they have in
			// NGGRequestHeader.
			_os.Write(decompressSize, 8);
			_os.Write((JceStruct) ticket, 9);
			_os.Write(svrTimestamp, 10);
			// ipDataMap maps each string key to a list of IPData structs and is written under tag
			// 12 through the dictionary overload.
			_os.Write((IDictionary) ipDataMap, 12);
			_os.Write(checkSum, 13, false);
			_os.Write((JceStruct) scTicket, 14);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// Tags 0 to 2 are the only required ones. Every later tag may be absent, including
			// both ticket structs.
			requestId = _is.Read(requestId, 0, true);
			areacode = _is.Read(areacode, 1, true);
			ret = _is.Read(ret, 2, true);
			deviceId = _is.Read(deviceId, 3, false);
			clientIP = _is.Read(clientIP, 4, false);
			bodyDataFlag = _is.Read(bodyDataFlag, 5, false);
			dictVersion = _is.Read(dictVersion, 6, false);
			compressVer = _is.Read(compressVer, 7, false);
			decompressSize = _is.Read(decompressSize, 8, false);
			ticket = (Ticket) _is.Read(ticket, 9, false);
			svrTimestamp = _is.Read(svrTimestamp, 10, false);
			ipDataMap = (Dictionary<string, List<IPData>>) _is.Read(ipDataMap, 12, false);
			checkSum = _is.Read(checkSum, 13, false);
			scTicket = (SCTicket) _is.Read(scTicket, 14, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(requestId, "requestId");
			_ds.Display(areacode, "areacode");
			_ds.Display(ret, "ret");
			_ds.Display(deviceId, "deviceId");
			_ds.Display(clientIP, "clientIP");
			_ds.Display(bodyDataFlag, "bodyDataFlag");
			_ds.Display(dictVersion, "dictVersion");
			_ds.Display(compressVer, "compressVer");
			_ds.Display(decompressSize, "decompressSize");
			_ds.Display(ticket, "ticket");
			_ds.Display(svrTimestamp, "svrTimestamp");
			_ds.Display(ipDataMap, "ipDataMap");
			_ds.Display(checkSum, "checkSum");
			_ds.Display(scTicket, "scTicket");
		}

		/// <summary>域 requestId</summary>
		public int requestId { get; set; }

		/// <summary>域 areacode</summary>
		public long areacode { get; set; }

		/// <summary>域 ret</summary>
		public int ret { get; set; }

		/// <summary>
		/// deviceId, clientIP, dictVersion and checkSum start as string.Empty. ticket, ipDataMap
		/// and scTicket start as null.
		/// </summary>
		private string _deviceId = string.Empty;
		/// <summary>域 deviceId</summary>
		public string deviceId { get { return _deviceId; } set { _deviceId = value; } }

		private string _clientIP = string.Empty;
		/// <summary>域 clientIP</summary>
		public string clientIP { get { return _clientIP; } set { _clientIP = value; } }

		/// <summary>域 bodyDataFlag</summary>
		public byte bodyDataFlag { get; set; }

		private string _dictVersion = string.Empty;
		/// <summary>域 dictVersion</summary>
		public string dictVersion { get { return _dictVersion; } set { _dictVersion = value; } }

		/// <summary>域 compressVer</summary>
		public int compressVer { get; set; }

		/// <summary>域 decompressSize</summary>
		public long decompressSize { get; set; }

		/// <summary>域 ticket</summary>
		public Ticket ticket { get; set; }

		/// <summary>域 svrTimestamp</summary>
		public long svrTimestamp { get; set; }

		/// <summary>域 ipDataMap</summary>
		public Dictionary<string, List<IPData>> ipDataMap { get; set; }

		private string _checkSum = string.Empty;
		/// <summary>域 checkSum</summary>
		public string checkSum { get { return _checkSum; } set { _checkSum = value; } }

		/// <summary>域 scTicket</summary>
		public SCTicket scTicket { get; set; }
	}
}
