/*
 * Answers an avatar resource request with a result code, a message and a list of per-bot resource
 * configurations, under Jce tags 0, 1 and 2.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniAvataResourceResponse : JceStruct
	{
		
		private int _ret = default(int);
		private string _msg = string.Empty;
		
		
		public UniAvataResourceResponse()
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
		
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public List<UniAvataResourceCfg> cfgList{get;set;}
		
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.ret, 0);
			_os.Write(this.msg, 1);
			_os.Write(this.cfgList, 2);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			this.ret = _is.Read(this.ret, 0, false);
			this.msg = _is.Read(this.msg, 1, false);
			// Every tag is optional here. A reply holding only ret and msg leaves cfgList at
			// whatever the instance held before the read.
			this.cfgList = (List<UniAvataResourceCfg>)_is.Read(this.cfgList, 2, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.ret, "ret");
			_jd.Display(this.msg, "msg");
			_jd.Display(this.cfgList, "cfgList");
		}
	}
}
