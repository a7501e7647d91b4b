using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AvataUsePropRequest : JceStruct
	{

		private string _uid = string.Empty;

		private int _botId;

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

		public AvataPropItem item
		{
			get;
			set;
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

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.uid, 0, false);
			// item is written as a nested struct under tag 1. ReadFrom casts the generic Read
			// result back to AvataPropItem, starting from null on a new instance.
			_os.Write(this.item, 1);
			_os.Write(this.botId, 2);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.uid = _is.Read(this.uid, 0, false);
			this.item = (AvataPropItem)_is.Read<AvataPropItem>(this.item, 1, false);
			this.botId = _is.Read(this.botId, 2, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.uid, "uid");
			jceDisplayer.Display<AvataPropItem>(this.item, "item");
			jceDisplayer.Display(this.botId, "botId");
		}
	}
}
