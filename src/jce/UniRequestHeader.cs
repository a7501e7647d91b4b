/*
 * Identifies the caller of a request by bot id at Jce tag 0 and user id at tag 1.
 */
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniRequestHeader : JceStruct
	{
		
		private int _botId = default(int);
		private string _uid = string.Empty;
		
		
		public UniRequestHeader()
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
		
		
		public string uid
		{
			get
			{
				return this._uid;
			}
			set
			{
				this._uid = value;
			}
		}
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.botId, 0);
			_os.Write(this.uid, 1);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// The bot id is required on read. The user id is optional and falls back to an empty
			// string on a fresh instance.
			this.botId = _is.Read(this.botId, 0, true);
			this.uid = _is.Read(this.uid, 1, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.botId, "botId");
			_jd.Display(this.uid, "uid");
		}
	}
}
