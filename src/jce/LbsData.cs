/*
 * Groups one location with lists of cells and wifi entries under tags 0, 1 and 2, relying on the
 * member types' own stream code.
 */
using Wup.Jce;
using System.Text;
using System.Collections.Generic;

namespace jce{
	public sealed class LbsData : JceStruct
	{
		public LbsData()
		{
		}

		/// <summary>
		/// These auto-properties have no initializer, so they stay null until assigned or filled by
		/// ReadFrom.
		/// </summary>
		public LbsLocation location { get; set; }

		public List<LbsCell> cells { get; set; }

		public List<LbsWifiMac> wifis { get; set; }

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.location, 0);
			_os.Write(this.cells, 1);
			_os.Write(this.wifis, 2);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// The explicit cast throws InvalidCastException if the returned value is not of the
			// field's type.
			this.location = ((LbsLocation)_is.Read(this.location, 0, true));
			this.cells = ((List<LbsCell>)_is.Read(this.cells, 1, true));
			this.wifis = ((List<LbsWifiMac>)_is.Read(this.wifis, 2, true));
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.location, "location");
			_jd.Display(this.cells, "cells");
			_jd.Display(this.wifis, "wifis");
		}
	}
}
