/*
 * Reports the outcome of a sent action as a result code, a message and an optional nested action
 * task, under Jce tags 0, 1 and 2.
 */
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniSendActionResponse : JceStruct
	{
		
		private int _ret = default(int);
		private string _msg = string.Empty;
		
		
		public UniSendActionResponse()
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
		
		
		public string msg
		{
			get
			{
				return this._msg;
			}
			set
			{
				this._msg = value;
			}
		}
		
		
		
		public ActionTaskEx actionTask{get;set;}
		
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.ret, 0);
			_os.Write(this.msg, 1);
			_os.Write(this.actionTask, 2);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// ret is required, while msg and actionTask may be missing from the reply.
			this.ret = _is.Read(this.ret, 0, true);
			this.msg = _is.Read(this.msg, 1, false);
			this.actionTask = (ActionTaskEx) _is.Read(this.actionTask, 2, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.ret, "ret");
			_jd.Display(this.msg, "msg");
			_jd.Display(this.actionTask, "actionTask");
		}
	}
}
