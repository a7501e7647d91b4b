/*
 * Wraps a list of avatar request items as the single Jce tag 0.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniAvataResourceRequest : JceStruct
	{
		
		public UniAvataResourceRequest()
		{

		}
		
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public List<UniAvataReqItem> items{get;set;}
		
		
		
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.items, 0);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// The list is read as required, so a request without tag 0 is not accepted.
			this.items = (List<UniAvataReqItem>)_is.Read(this.items, 0, true);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.items, "items");
		}
	}
}
