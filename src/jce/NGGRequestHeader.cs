/*
 * Holds nine header fields and serializes them under tags 0 to 8 in ascending order, reading each
 * back under the same tag. Only requestId is required on read. Besides its integer and string
 * fields, it carries raw key bytes under tag 7 and a nested SCTicket under tag 8.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGRequestHeader</summary>
	public sealed class NGGRequestHeader : JceStruct
	{
		public NGGRequestHeader() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(requestId, 0);
			_os.Write(bodyDataFlag, 1);
			_os.Write(dictVersion, 2, false);
			_os.Write(compressVer, 3);
			// decompressSize is a long, so values above int.MaxValue fit. compressVer and
			// encryptVer are plain ints.
			_os.Write(decompressSize, 4);
			_os.Write(encryptVer, 5);
			_os.Write(checkSum, 6, false);
			// keyData is cast to object so the byte list goes through the general object overload.
			// scTicket is cast to JceStruct to take the struct overload.
			_os.Write((object) keyData, 7);
			_os.Write((JceStruct) scTicket, 8);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			requestId = _is.Read(requestId, 0, true);
			bodyDataFlag = _is.Read(bodyDataFlag, 1, false);
			dictVersion = _is.Read(dictVersion, 2, false);
			compressVer = _is.Read(compressVer, 3, false);
			decompressSize = _is.Read(decompressSize, 4, false);
			encryptVer = _is.Read(encryptVer, 5, false);
			checkSum = _is.Read(checkSum, 6, false);
			keyData = (List<byte>) _is.Read(keyData, 7, false);
			scTicket = (SCTicket) _is.Read(scTicket, 8, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(requestId, "requestId");
			_ds.Display(bodyDataFlag, "bodyDataFlag");
			_ds.Display(dictVersion, "dictVersion");
			_ds.Display(compressVer, "compressVer");
			_ds.Display(decompressSize, "decompressSize");
			_ds.Display(encryptVer, "encryptVer");
			_ds.Display(checkSum, "checkSum");
			_ds.Display(keyData, "keyData");
			_ds.Display(scTicket, "scTicket");
		}

		/// <summary>域 requestId</summary>
		public int requestId { get; set; }

		/// <summary>域 bodyDataFlag</summary>
		public byte bodyDataFlag { get; set; }

		/// <summary>
		/// dictVersion and checkSum default to string.Empty. keyData and scTicket stay null until
		/// they are set or read.
		/// </summary>
		private string _dictVersion = string.Empty;
		/// <summary>域 dictVersion</summary>
		public string dictVersion { get { return _dictVersion; } set { _dictVersion = value; } }

		/// <summary>域 compressVer</summary>
		public int compressVer { get; set; }

		/// <summary>域 decompressSize</summary>
		public long decompressSize { get; set; }

		/// <summary>域 encryptVer</summary>
		public int encryptVer { get; set; }

		private string _checkSum = string.Empty;
		/// <summary>域 checkSum</summary>
		public string checkSum { get { return _checkSum; } set { _checkSum = value; } }

		/// <summary>域 keyData</summary>
		public List<byte> keyData { get; set; }

		/// <summary>域 scTicket</summary>
		public SCTicket scTicket { get; set; }
	}
}
