/*
 * Holds a reply as a required NGGResponseHeader under tag 0 and an optional raw byte body under
 * tag 1, the same layout as NGGRequest.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGResponse</summary>
	public sealed class NGGResponse : JceStruct
	{
		public NGGResponse() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write((JceStruct) header, 0);
			// Casting the body to object picks the general overload for the byte list, while the
			// header goes through the struct overload.
			_os.Write((object) body, 1);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			header = (NGGResponseHeader) _is.Read(header, 0, true);
			body = (List<byte>) _is.Read(body, 1, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(header, "header");
			_ds.Display(body, "body");
		}

		/// <summary>域 header</summary>
		public NGGResponseHeader header { get; set; }

		/// <summary>域 body</summary>
		public List<byte> body { get; set; }
	}
}
