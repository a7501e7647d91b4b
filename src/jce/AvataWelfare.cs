using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AvataWelfare : JceStruct
	{

		private int _fudaiGotInWeek;

		/// <summary>
		/// Starts at 5, not 0. Because ReadFrom passes the current value as the fallback, a stream
		/// without tag 1 leaves a new instance at 5, while fudaiGotInWeek stays 0.
		/// </summary>
		private int _fudaiTotalWeek = 5;

		public int fudaiGotInWeek
		{
			get
			{
				return this._fudaiGotInWeek;
			}
			set
			{
				this._fudaiGotInWeek = value;
			}
		}

		public int fudaiTotalWeek
		{
			get
			{
				return this._fudaiTotalWeek;
			}
			set
			{
				this._fudaiTotalWeek = value;
			}
		}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.fudaiGotInWeek, 0);
			_os.Write(this.fudaiTotalWeek, 1);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.fudaiGotInWeek = _is.Read(this.fudaiGotInWeek, 0, false);
			this.fudaiTotalWeek = _is.Read(this.fudaiTotalWeek, 1, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.fudaiGotInWeek, "fudaiGotInWeek");
			jceDisplayer.Display(this.fudaiTotalWeek, "fudaiTotalWeek");
		}
	}
}
