/*
 * Names one bot together with two version numbers, as an item of an avatar resource request. The
 * three integers go out and come back under Jce tags 0, 1 and 2, and Display lists them in the
 * same order.
 */
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniAvataReqItem : JceStruct
	{
		
		private int _botId = default(int);
		private int _botAvaCfgVersion = default(int);
		private int _uniAvatarVersion = default(int);
		
		
		public UniAvataReqItem()
		{

		}
		
		
		public int botId
		{
			get
			{
				return this._botId;
			}
			set
			{
				this._botId = value;
			}
		}
		
		
		public int botAvaCfgVersion
		{
			get
			{
				return this._botAvaCfgVersion;
			}
			set
			{
				this._botAvaCfgVersion = value;
			}
		}
		
		
		public int uniAvatarVersion
		{
			get
			{
				return this._uniAvatarVersion;
			}
			set
			{
				this._uniAvatarVersion = value;
			}
		}
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.botId, 0);
			_os.Write(this.botAvaCfgVersion, 1);
			_os.Write(this.uniAvatarVersion, 2);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// All three tags are read as optional. A missing tag keeps the current value, which is
			// 0 on a fresh instance.
			this.botId = _is.Read(this.botId, 0, false);
			this.botAvaCfgVersion = _is.Read(this.botAvaCfgVersion, 1, false);
			this.uniAvatarVersion = _is.Read(this.uniAvatarVersion, 2, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.botId, "botId");
			_jd.Display(this.botAvaCfgVersion, "botAvaCfgVersion");
			_jd.Display(this.uniAvatarVersion, "uniAvatarVersion");
		}
	}
}
