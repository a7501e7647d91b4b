using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AvataPropItem : JceStruct
	{

		private int _propId;

		private string _probName = string.Empty;

		/// <summary>
		/// probValue and count are long, so they go through the 64-bit Write and Read overloads
		/// rather than the int ones used for propId.
		/// </summary>
		private long _probValue;

		private long _count;

		public int propId
		{
			get
			{
				return this._propId;
			}
			set
			{
				this._propId = value;
			}
		}

		public string probName
		{
			get
			{
				return this._probName;
			}
			set
			{
				this._probName = value;
			}
		}

		public long probValue
		{
			get
			{
				return this._probValue;
			}
			set
			{
				this._probValue = value;
			}
		}

		public long count
		{
			get
			{
				return this._count;
			}
			set
			{
				this._count = value;
			}
		}

		public List<int> adaptBotIds
		{
			get;
			set;
		}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.propId, 0);
			_os.Write(this.probName, 1, false);
			_os.Write(this.probValue, 2);
			_os.Write(this.count, 3);
			_os.Write(this.adaptBotIds, 4);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.propId = _is.Read(this.propId, 0, false);
			this.probName = _is.Read(this.probName, 1, false);
			this.probValue = _is.Read(this.probValue, 2, false);
			this.count = _is.Read(this.count, 3, false);
			// adaptBotIds is an auto-property that starts null. The list Read receives that value,
			// and its result is cast to List<int>.
			this.adaptBotIds = (List<int>)_is.Read<List<int>>(this.adaptBotIds, 4, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.propId, "propId");
			jceDisplayer.Display(this.probName, "probName");
			jceDisplayer.Display(this.probValue, "probValue");
			jceDisplayer.Display(this.count, "count");
			jceDisplayer.Display<int>(this.adaptBotIds, "adaptBotIds");
		}
	}
}
