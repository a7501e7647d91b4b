/*
 * Carries a single integer, type, under tag 0. It is written every time and is required on read.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 ReportTaskActionRequest</summary>
	public sealed class ReportTaskActionRequest : JceStruct
	{
		public ReportTaskActionRequest() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(type, 0);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			type = _is.Read(type, 0, true);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(type, "type");
		}

		/// <summary>域 type</summary>
		public int type { get; set; }
	}
}
