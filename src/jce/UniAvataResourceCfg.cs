/*
 * Describes the avatar resources for one bot: a nested configuration struct, a list of resource
 * file entries, the bot id and a force-update flag. These travel as Jce tags 0 to 3. Nested values
 * are serialized by the stream through their own Jce methods.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniAvataResourceCfg : JceStruct
	{
		
		private int _botId = default(int);
		private int _forceUpdate = default(int);
		
		
		public UniAvataResourceCfg()
		{

		}
		
		
		public BotAvaConf botConf{get;set;}
		
		
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public List<ResourceFileInfo> fileInfo{get;set;}
		
		
		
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
		
		
		public int forceUpdate
		{
			get
			{
				return this._forceUpdate;
			}
			set
			{
				this._forceUpdate = value;
			}
		}
		
		public override void WriteTo(JceOutputStream _os) 
		{
			// The nested struct and the list come first, at tags 0 and 1, ahead of the two
			// integers. Each keeps its tag no matter where the property is declared.
			_os.Write(this.botConf, 0);
			_os.Write(this.fileInfo, 1);
			_os.Write(this.botId, 2);
			_os.Write(this.forceUpdate, 3);
		}

		
		public override void ReadFrom(JceInputStream _is) 
		{
			// Each read returns an object, so the result is cast back to BotAvaConf and to a list
			// of ResourceFileInfo. Both tags are optional.
			this.botConf = (BotAvaConf) _is.Read(this.botConf, 0, false);
			this.fileInfo = (List<ResourceFileInfo>)_is.Read(this.fileInfo, 1, false);
			this.botId = _is.Read(this.botId, 2, false);
			this.forceUpdate = _is.Read(this.forceUpdate, 3, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.botConf, "botConf");
			_jd.Display(this.fileInfo, "fileInfo");
			_jd.Display(this.botId, "botId");
			_jd.Display(this.forceUpdate, "forceUpdate");
		}
	}
}
