/*
 * Carries a position fix of seven numeric fields and serializes them under tags 0 to 6, with
 * latitude, longitude and time as long and the rest as int.
 */
using Wup.Jce;
using System.Text;

namespace jce{
	public sealed class LbsLocation : JceStruct
	{
		public LbsLocation()
		{
		}

		public long latitude
		{
			get
			{
				return this._latitude;
			}
			set
			{
				this._latitude = value;
			}
		}

		public long longitude
		{
			get
			{
				return this._longitude;
			}
			set
			{
				this._longitude = value;
			}
		}

		public int altitude
		{
			get
			{
				return this._altitude;
			}
			set
			{
				this._altitude = value;
			}
		}

		public int accuracy
		{
			get
			{
				return this._accuracy;
			}
			set
			{
				this._accuracy = value;
			}
		}

		public int bearing
		{
			get
			{
				return this._bearing;
			}
			set
			{
				this._bearing = value;
			}
		}

		public int speed
		{
			get
			{
				return this._speed;
			}
			set
			{
				this._speed = value;
			}
		}

		public long time
		{
			get
			{
				return this._time;
			}
			set
			{
				this._time = value;
			}
		}

		/// <summary>
		/// Write order and tag numbers match ReadFrom one for one, so a field added later needs a
		/// new, unused tag in both methods.
		/// </summary>
		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.latitude, 0);
			_os.Write(this.longitude, 1);
			_os.Write(this.altitude, 2);
			_os.Write(this.accuracy, 3);
			_os.Write(this.bearing, 4);
			_os.Write(this.speed, 5);
			_os.Write(this.time, 6);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// Only latitude and longitude are read with true as the third argument; tags 2 to 6
			// pass false, and each call hands in the current field value and keeps the returned
			// one.
			this.latitude = _is.Read(this.latitude, 0, true);
			this.longitude = _is.Read(this.longitude, 1, true);
			this.altitude = _is.Read(this.altitude, 2, false);
			this.accuracy = _is.Read(this.accuracy, 3, false);
			this.bearing = _is.Read(this.bearing, 4, false);
			this.speed = _is.Read(this.speed, 5, false);
			this.time = _is.Read(this.time, 6, false);
		}

		/// <summary>
		/// Fields are displayed in declaration order, each labelled with its property name, with
		/// the given level passed to the displayer.
		/// </summary>
		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.latitude, "latitude");
			_jd.Display(this.longitude, "longitude");
			_jd.Display(this.altitude, "altitude");
			_jd.Display(this.accuracy, "accuracy");
			_jd.Display(this.bearing, "bearing");
			_jd.Display(this.speed, "speed");
			_jd.Display(this.time, "time");
		}
		private long _latitude;

		private long _longitude;

		private int _altitude;

		private int _accuracy;

		private int _bearing;

		private int _speed;

		private long _time;
	}
}
