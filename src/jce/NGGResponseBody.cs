/*
 * Holds only a list of NGGSingleCmdResponse entries under tag 0, the counterpart of the command
 * list in NGGRequestBody.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGResponseBody</summary>
	public sealed class NGGResponseBody : JceStruct
	{
		public NGGResponseBody() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write((object) multiCmds, 0);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// The list is optional on read, and the cast expects the stream to yield a
			// List<NGGSingleCmdResponse>.
			multiCmds = (List<NGGSingleCmdResponse>) _is.Read(multiCmds, 0, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(multiCmds, "multiCmds");
		}

		/// <summary>域 multiCmds</summary>
		public List<NGGSingleCmdResponse> multiCmds { get; set; }
	}
}
