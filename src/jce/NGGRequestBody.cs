/*
 * Pairs an NGGRequestBodyBase under tag 0 with a list of NGGSingleCmdRequest entries under tag 1,
 * so one body holds a list of commands.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGRequestBody</summary>
	public sealed class NGGRequestBody : JceStruct
	{
		public NGGRequestBody() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write((JceStruct) bodyBase, 0);
			_os.Write((object) multiCmds, 1);
		}

		/// <summary>
		/// Both tags are read as optional. The cast on tag 1 expects the stream to produce a
		/// List&lt;NGGSingleCmdRequest&gt;.
		/// </summary>
		public override void ReadFrom(JceInputStream _is)
		{
			bodyBase = (NGGRequestBodyBase) _is.Read(bodyBase, 0, false);
			multiCmds = (List<NGGSingleCmdRequest>) _is.Read(multiCmds, 1, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(bodyBase, "bodyBase");
			_ds.Display(multiCmds, "multiCmds");
		}

		/// <summary>域 bodyBase</summary>
		public NGGRequestBodyBase bodyBase { get; set; }

		/// <summary>域 multiCmds</summary>
		public List<NGGSingleCmdRequest> multiCmds { get; set; }
	}
}
