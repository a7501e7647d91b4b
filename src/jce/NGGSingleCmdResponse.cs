/*
 * Holds one command reply using the same first three tags as NGGSingleCmdRequest, plus an integer
 * ret under tag 3.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGSingleCmdResponse</summary>
	public sealed class NGGSingleCmdResponse : JceStruct
	{
		public NGGSingleCmdResponse() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(cmdId, 0);
			_os.Write(cmdRequestId, 1);
			_os.Write((object) body, 2);
			_os.Write(ret, 3);
		}

		/// <summary>
		/// As in the request, tags 0 to 2 are required. ret is optional, and on a new instance the
		/// property is 0.
		/// </summary>
		public override void ReadFrom(JceInputStream _is)
		{
			cmdId = _is.Read(cmdId, 0, true);
			cmdRequestId = _is.Read(cmdRequestId, 1, true);
			body = (List<byte>) _is.Read(body, 2, true);
			ret = _is.Read(ret, 3, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(cmdId, "cmdId");
			_ds.Display(cmdRequestId, "cmdRequestId");
			_ds.Display(body, "body");
			_ds.Display(ret, "ret");
		}

		/// <summary>域 cmdId</summary>
		public int cmdId { get; set; }

		/// <summary>域 cmdRequestId</summary>
		public int cmdRequestId { get; set; }

		/// <summary>域 body</summary>
		public List<byte> body { get; set; }

		/// <summary>域 ret</summary>
		public int ret { get; set; }
	}
}
