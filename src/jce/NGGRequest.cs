/*
 * Wraps a request as a header struct under tag 0 and a raw byte body under tag 1, written and read
 * in that order.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGRequest</summary>
	public sealed class NGGRequest : JceStruct
	{
		public NGGRequest() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write((JceStruct) header, 0);
			_os.Write((object) body, 1);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// The header is required on read. The body is optional and is kept here as an
			// uninterpreted List<byte>.
			header = (NGGRequestHeader) _is.Read(header, 0, true);
			body = (List<byte>) _is.Read(body, 1, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(header, "header");
			_ds.Display(body, "body");
		}

		/// <summary>域 header</summary>
		public NGGRequestHeader header { get; set; }

		/// <summary>域 body</summary>
		public List<byte> body { get; set; }
	}
}
