/*
 * Holds seven fields: a Net struct, an area code, a foreground byte, two timestamps, a
 * string-to-bytes map and a string. They are serialized under tags 0 to 6, and ReadFrom uses the
 * same tag for each field. Display prints them in that order. On read, net and areacode are
 * required and the rest are optional.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGRequestBodyBase</summary>
	public sealed class NGGRequestBodyBase : JceStruct
	{
		public NGGRequestBodyBase() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write((JceStruct) net, 0);
			_os.Write(areacode, 1);
			// isForeground is stored as a byte rather than a bool, so it is written through the
			// byte overload as a numeric value.
			_os.Write(isForeground, 2);
			_os.Write(svrTimestamp, 3);
			_os.Write(clientTimestamp, 4);
			// The cast to IDictionary selects the map overload for externalList, whose values are
			// raw byte lists.
			_os.Write((IDictionary) externalList, 5);
			_os.Write(traceLogContext, 6, false);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			net = (Net) _is.Read(net, 0, true);
			areacode = _is.Read(areacode, 1, true);
			isForeground = _is.Read(isForeground, 2, false);
			svrTimestamp = _is.Read(svrTimestamp, 3, false);
			clientTimestamp = _is.Read(clientTimestamp, 4, false);
			externalList = (Dictionary<string, List<byte>>) _is.Read(externalList, 5, false);
			traceLogContext = _is.Read(traceLogContext, 6, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(net, "net");
			_ds.Display(areacode, "areacode");
			_ds.Display(isForeground, "isForeground");
			_ds.Display(svrTimestamp, "svrTimestamp");
			_ds.Display(clientTimestamp, "clientTimestamp");
			_ds.Display(externalList, "externalList");
			_ds.Display(traceLogContext, "traceLogContext");
		}

		/// <summary>域 net</summary>
		public Net net { get; set; }

		/// <summary>域 areacode</summary>
		public long areacode { get; set; }

		/// <summary>域 isForeground</summary>
		public byte isForeground { get; set; }

		/// <summary>域 svrTimestamp</summary>
		public long svrTimestamp { get; set; }

		/// <summary>域 clientTimestamp</summary>
		public long clientTimestamp { get; set; }

		/// <summary>域 externalList</summary>
		public Dictionary<string, List<byte>> externalList { get; set; }

		/// <summary>
		/// traceLogContext starts as string.Empty. The struct and map properties start as null, and
		/// the numeric ones start at 0.
		/// </summary>
		private string _traceLogContext = string.Empty;
		/// <summary>域 traceLogContext</summary>
		public string traceLogContext { get { return _traceLogContext; } set { _traceLogContext = value; } }
	}
}
