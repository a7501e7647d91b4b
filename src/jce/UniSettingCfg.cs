/*
 * Stores one setting as a byte type, a raw byte payload and a revision number, written as Jce tags
 * 0, 1 and 2.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniSettingCfg : JceStruct
	{
		
		/// <summary>
		/// The type is a single byte and travels at tag 0 with the width of a byte.
		/// </summary>
		private byte _type = default(byte);
		private long _revision = default(long);
		
		
		public UniSettingCfg()
		{

		}
		
		
		public byte type
		{
			get
			{
				return this._type;
			}
			set
			{
				this._type = value;
			}
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public List<byte> cfg{get;set;}
		
		
		
		public long revision
		{
			get
			{
				return this._revision;
			}
			set
			{
				this._revision = value;
			}
		}
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.type, 0);
			_os.Write(this.cfg, 1);
			_os.Write(this.revision, 2);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// type and cfg are required, while revision at tag 2 may be absent. When it is
			// missing, revision keeps its current value, which is 0 on a fresh instance.
			this.type = _is.Read(this.type, 0, true);
			this.cfg = (List<byte>)_is.Read(this.cfg, 1, true);
			this.revision = _is.Read(this.revision, 2, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.type, "type");
			_jd.Display(this.cfg, "cfg");
			_jd.Display(this.revision, "revision");
		}
	}
}
