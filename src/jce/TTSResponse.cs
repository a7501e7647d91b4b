/*
 * Carries a text-to-speech reply as a result code and a session id, written and read as Jce tags 0
 * and 1.
 */
using System.Text;
using Wup.Jce;
 
namespace Jce
{	
	public sealed  class TTSResponse : JceStruct
	{
		
		private int _ret = default(int);
		private string _session_id = string.Empty;
		
		
		public TTSResponse()
		{

		}
		
		
		public int ret
		{
			get
			{
				return this._ret;
			}
			set
			{
				this._ret = value;
			}
		}
		
		
		public string session_id
		{
			get
			{
				return this._session_id;
			}
			set
			{
				this._session_id = value;
			}
		}
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.ret, 0);
			_os.Write(this.session_id, 1);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// Both tags are optional. A reply that lacks them keeps ret at 0 and session_id as an
			// empty string.
			this.ret = _is.Read(this.ret, 0, false);
			this.session_id = _is.Read(this.session_id, 1, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.ret, "ret");
			_jd.Display(this.session_id, "session_id");
		}
	}
}
