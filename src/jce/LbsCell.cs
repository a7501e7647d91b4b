/*
 * Holds five integer cell readings and converts them to and from the tagged stream, writing tags 0
 * to 4 in order and reading them back with the same tags.
 */
using Wup.Jce;
using System.Text;

namespace jce{
	public sealed class LbsCell : JceStruct
	{
		public LbsCell()
		{
		}

		public int mcc
		{
			get
			{
				return this._mcc;
			}
			set
			{
				this._mcc = value;
			}
		}

		public int mnc
		{
			get
			{
				return this._mnc;
			}
			set
			{
				this._mnc = value;
			}
		}

		public int lac
		{
			get
			{
				return this._lac;
			}
			set
			{
				this._lac = value;
			}
		}

		public int cellId
		{
			get
			{
				return this._cellId;
			}
			set
			{
				this._cellId = value;
			}
		}

		public int rssi
		{
			get
			{
				return this._rssi;
			}
			set
			{
				this._rssi = value;
			}
		}

		/// <summary>
		/// Each value goes out under a fixed numeric tag, and ReadFrom must use the same numbers,
		/// so renumbering one side alone stops earlier encoded data from reading back.
		/// </summary>
		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.mcc, 0);
			_os.Write(this.mnc, 1);
			_os.Write(this.lac, 2);
			_os.Write(this.cellId, 3);
			_os.Write(this.rssi, 4);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// Every tag is read with true as the third argument, passing the current field value
			// in and storing the result back.
			this.mcc = _is.Read(this.mcc, 0, true);
			this.mnc = _is.Read(this.mnc, 1, true);
			this.lac = _is.Read(this.lac, 2, true);
			this.cellId = _is.Read(this.cellId, 3, true);
			this.rssi = _is.Read(this.rssi, 4, true);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.mcc, "mcc");
			_jd.Display(this.mnc, "mnc");
			_jd.Display(this.lac, "lac");
			_jd.Display(this.cellId, "cellId");
			_jd.Display(this.rssi, "rssi");
		}
		private int _mcc;

		private int _mnc;

		private int _lac;

		private int _cellId;

		private int _rssi;
	}
}
