/*
 * Holds Android device identifier strings as a Jce struct with fifteen tagged fields, tags 0
 * through 14. WriteTo encodes each field under its tag, ReadFrom decodes the same tags back into
 * the same fields, and Display prints them with their names. Every field is a string that starts
 * empty, and none is read as required, so a partial stream fills only the tags it contains. The
 * tag given to a field must be the same in WriteTo and ReadFrom, because the tag, not the
 * position, identifies the field.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AndroidTerminal : JceStruct
	{

		/// <summary>
		/// Every string field starts as an empty string rather than null, so a fresh instance can
		/// be written before any property is set. That empty value is also what ReadFrom keeps when
		/// the field's tag is missing.
		/// </summary>
		private string _imei = string.Empty;

		private string _macAdress = string.Empty;

		private string _androidId = string.Empty;

		private string _androidIdSdCard = string.Empty;

		private string _imsi = string.Empty;

		private string _imsi2 = string.Empty;

		private string _imei2 = string.Empty;

		private string _mid = string.Empty;

		private string _qImei = string.Empty;

		private string _cid = string.Empty;

		private string _cidSdCard = string.Empty;

		private string _imeiSdCard = string.Empty;

		private string _macSdCard = string.Empty;

		private string _imsiSdCard = string.Empty;

		private string _meid = string.Empty;

		public string imei
		{
			get
			{
				return this._imei;
			}
			set
			{
				this._imei = value;
			}
		}

		public string macAdress
		{
			get
			{
				return this._macAdress;
			}
			set
			{
				this._macAdress = value;
			}
		}

		public string androidId
		{
			get
			{
				return this._androidId;
			}
			set
			{
				this._androidId = value;
			}
		}

		public string androidIdSdCard
		{
			get
			{
				return this._androidIdSdCard;
			}
			set
			{
				this._androidIdSdCard = value;
			}
		}

		public string imsi
		{
			get
			{
				return this._imsi;
			}
			set
			{
				this._imsi = value;
			}
		}

		public string imsi2
		{
			get
			{
				return this._imsi2;
			}
			set
			{
				this._imsi2 = value;
			}
		}

		public string imei2
		{
			get
			{
				return this._imei2;
			}
			set
			{
				this._imei2 = value;
			}
		}

		public string mid
		{
			get
			{
				return this._mid;
			}
			set
			{
				this._mid = value;
			}
		}

		public string qImei
		{
			get
			{
				return this._qImei;
			}
			set
			{
				this._qImei = value;
			}
		}

		public string cid
		{
			get
			{
				return this._cid;
			}
			set
			{
				this._cid = value;
			}
		}

		public string cidSdCard
		{
			get
			{
				return this._cidSdCard;
			}
			set
			{
				this._cidSdCard = value;
			}
		}

		public string imeiSdCard
		{
			get
			{
				return this._imeiSdCard;
			}
			set
			{
				this._imeiSdCard = value;
			}
		}

		public string macSdCard
		{
			get
			{
				return this._macSdCard;
			}
			set
			{
				this._macSdCard = value;
			}
		}

		public string imsiSdCard
		{
			get
			{
				return this._imsiSdCard;
			}
			set
			{
				this._imsiSdCard = value;
			}
		}

		public string meid
		{
			get
			{
				return this._meid;
			}
			set
			{
				this._meid = value;
			}
		}

		public override void WriteTo(JceOutputStream _os)
		{
			// Fields go out in ascending tag order, 0 through 14. Each tag must match the one
			// ReadFrom uses for the same field, since the reading side finds a field by its tag.
			_os.Write(this.imei, 0, false);
			_os.Write(this.macAdress, 1, false);
			_os.Write(this.androidId, 2, false);
			_os.Write(this.androidIdSdCard, 3, false);
			_os.Write(this.imsi, 4, false);
			_os.Write(this.imsi2, 5, false);
			_os.Write(this.imei2, 6, false);
			_os.Write(this.mid, 7, false);
			_os.Write(this.qImei, 8, false);
			_os.Write(this.cid, 9, false);
			_os.Write(this.cidSdCard, 10, false);
			_os.Write(this.imeiSdCard, 11, false);
			_os.Write(this.macSdCard, 12, false);
			_os.Write(this.imsiSdCard, 13, false);
			_os.Write(this.meid, 14, false);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// No field here is required. Each Read receives the current value and returns it when
			// its tag is absent, so reading a stream that holds only tags 0 and 1 leaves the other
			// thirteen fields at their prior values.
			this.imei = _is.Read(this.imei, 0, false);
			this.macAdress = _is.Read(this.macAdress, 1, false);
			this.androidId = _is.Read(this.androidId, 2, false);
			this.androidIdSdCard = _is.Read(this.androidIdSdCard, 3, false);
			this.imsi = _is.Read(this.imsi, 4, false);
			this.imsi2 = _is.Read(this.imsi2, 5, false);
			this.imei2 = _is.Read(this.imei2, 6, false);
			this.mid = _is.Read(this.mid, 7, false);
			this.qImei = _is.Read(this.qImei, 8, false);
			this.cid = _is.Read(this.cid, 9, false);
			this.cidSdCard = _is.Read(this.cidSdCard, 10, false);
			this.imeiSdCard = _is.Read(this.imeiSdCard, 11, false);
			this.macSdCard = _is.Read(this.macSdCard, 12, false);
			this.imsiSdCard = _is.Read(this.imsiSdCard, 13, false);
			this.meid = _is.Read(this.meid, 14, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			// Appends each field under its property name at the given indent level, in the same
			// order as the tags. The labels serve only readable output and play no part in the
			// encoding.
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.imei, "imei");
			jceDisplayer.Display(this.macAdress, "macAdress");
			jceDisplayer.Display(this.androidId, "androidId");
			jceDisplayer.Display(this.androidIdSdCard, "androidIdSdCard");
			jceDisplayer.Display(this.imsi, "imsi");
			jceDisplayer.Display(this.imsi2, "imsi2");
			jceDisplayer.Display(this.imei2, "imei2");
			jceDisplayer.Display(this.mid, "mid");
			jceDisplayer.Display(this.qImei, "qImei");
			jceDisplayer.Display(this.cid, "cid");
			jceDisplayer.Display(this.cidSdCard, "cidSdCard");
			jceDisplayer.Display(this.imeiSdCard, "imeiSdCard");
			jceDisplayer.Display(this.macSdCard, "macSdCard");
			jceDisplayer.Display(this.imsiSdCard, "imsiSdCard");
			jceDisplayer.Display(this.meid, "meid");
		}
	}
}
