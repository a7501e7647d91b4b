using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AvataUserIncome : JceStruct
	{

		private int _type;

		private long _score;

		private long _intimacy;

		public int type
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

		public long score
		{
			get
			{
				return this._score;
			}
			set
			{
				this._score = value;
			}
		}

		public AvataPropItem prop
		{
			get;
			set;
		}

		public long intimacy
		{
			get
			{
				return this._intimacy;
			}
			set
			{
				this._intimacy = value;
			}
		}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.type, 0);
			_os.Write(this.score, 1);
			// prop is written as a nested struct at tag 2, between the two long values. On read it
			// starts null, and the generic Read result is cast to AvataPropItem.
			_os.Write(this.prop, 2);
			_os.Write(this.intimacy, 3);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.type = _is.Read(this.type, 0, false);
			this.score = _is.Read(this.score, 1, false);
			this.prop = (AvataPropItem)_is.Read<AvataPropItem>(this.prop, 2, false);
			this.intimacy = _is.Read(this.intimacy, 3, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.type, "type");
			jceDisplayer.Display(this.score, "score");
			jceDisplayer.Display<AvataPropItem>(this.prop, "prop");
			jceDisplayer.Display(this.intimacy, "intimacy");
		}
	}
}
