/*
 * Holds one command: an integer cmdId under tag 0, a second integer cmdRequestId under tag 1 and a
 * raw byte body under tag 2.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGSingleCmdRequest</summary>
	public sealed class NGGSingleCmdRequest : JceStruct
	{
		public NGGSingleCmdRequest() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(cmdId, 0);
			_os.Write(cmdRequestId, 1);
			_os.Write((object) body, 2);
		}

		/// <summary>
		/// Every tag here is required on read, the byte body included. This differs from the
		/// optional body of NGGRequest.
		/// </summary>
		public override void ReadFrom(JceInputStream _is)
		{
			cmdId = _is.Read(cmdId, 0, true);
			cmdRequestId = _is.Read(cmdRequestId, 1, true);
			body = (List<byte>) _is.Read(body, 2, true);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(cmdId, "cmdId");
			_ds.Display(cmdRequestId, "cmdRequestId");
			_ds.Display(body, "body");
		}

		/// <summary>域 cmdId</summary>
		public int cmdId { get; set; }

		/// <summary>域 cmdRequestId</summary>
		public int cmdRequestId { get; set; }

		/// <summary>域 body</summary>
		public List<byte> body { get; set; }
	}
}
