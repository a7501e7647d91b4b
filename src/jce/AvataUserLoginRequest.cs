using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>
	/// Login request carrying the user id under tag 0 and the bot id under tag 1.
	/// </summary>
	public sealed class AvataUserLoginRequest : JceStruct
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
			// Both tags are optional on read, so an empty uid or zero botId is indistinguishable
			// from a missing one after decoding.
			_os.Write(this.uid, 0, false);
			_os.Write(this.botId, 1);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.uid = _is.Read(this.uid, 0, false);
			this.botId = _is.Read(this.botId, 1, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.uid, "uid");
			jceDisplayer.Display(this.botId, "botId");
		}
	}
}
