/*
 * Bundles speech lines, action names, two integer-to-integer maps, a nested time scope and card
 * text for an avatar, as eight Jce tags numbered 0 to 7. WriteTo, ReadFrom and Display walk the
 * members in the same tag order. WriteTo and ReadFrom must keep that pairing so that a map or list
 * is never read into the wrong member.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;
 
namespace jce
{	
	public sealed  class UniAvatarSpeechAction : JceStruct
	{
		
		private int _sType = default(int);
		private string _cardIcon = string.Empty;
		private string _cardMsg = string.Empty;
		
		
		public UniAvatarSpeechAction()
		{

		}
		
		
		
		public int sType
		{
			get
			{
				return this._sType;
			}
			set
			{
				this._sType = value;
			}
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public List<string> speechList{get;set;}
		
		
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public List<string> actionList{get;set;}
		
		/// <summary>
		/// The map is serialized as one tagged entry. Its keys and values are plain integers with
		/// no further structure in this class.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public Dictionary<int, int> strategy{get;set;}
		
		
		
		public TimeScope timeScope{get;set;}
		
		/// <summary>
		/// This second integer-to-integer map sits at tag 5. It shares its type with strategy at
		/// tag 3, so only the tag number tells the two apart on the wire.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA1819:PropertiesShouldNotReturnArrays")]
		public Dictionary<int, int> asRelationship{get;set;}
		
		
		
		public string cardIcon
		{
			get
			{
				return this._cardIcon;
			}
			set
			{
				this._cardIcon = value;
			}
		}
		
		
		public string cardMsg
		{
			get
			{
				return this._cardMsg;
			}
			set
			{
				this._cardMsg = value;
			}
		}
		
		
		/// <summary>
		/// The nested time scope at tag 4 is written through its own Jce methods between the two
		/// maps.
		/// </summary>
		public override void WriteTo(JceOutputStream _os) 
		{
			_os.Write(this.sType, 0);
			_os.Write(this.speechList, 1);
			_os.Write(this.actionList, 2);
			_os.Write(this.strategy, 3);
			_os.Write(this.timeScope, 4);
			_os.Write(this.asRelationship, 5);
			_os.Write(this.cardIcon, 6);
			_os.Write(this.cardMsg, 7);
		}

		
		/// <summary>
		/// Every one of the eight tags is optional, so a partial record leaves the members it lacks
		/// unchanged. The collection reads are cast back to their list, dictionary or struct types.
		/// </summary>
		public override void ReadFrom(JceInputStream _is) 
		{
			this.sType = _is.Read(this.sType, 0, false);
			this.speechList = (List<string>)_is.Read(this.speechList, 1, false);
			this.actionList = (List<string>)_is.Read(this.actionList, 2, false);
			this.strategy = (Dictionary<int, int>)_is.Read(this.strategy, 3, false);
			this.timeScope = (TimeScope) _is.Read(this.timeScope, 4, false);
			this.asRelationship = (Dictionary<int, int>)_is.Read(this.asRelationship, 5, false);
			this.cardIcon = _is.Read(this.cardIcon, 6, false);
			this.cardMsg = _is.Read(this.cardMsg, 7, false);
		}
		
		
		public override void Display(StringBuilder _os, int _level) 
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.sType, "sType");
			_jd.Display(this.speechList, "speechList");
			_jd.Display(this.actionList, "actionList");
			_jd.Display(this.strategy, "strategy");
			_jd.Display(this.timeScope, "timeScope");
			_jd.Display(this.asRelationship, "asRelationship");
			_jd.Display(this.cardIcon, "cardIcon");
			_jd.Display(this.cardMsg, "cardMsg");
		}
	}
}
