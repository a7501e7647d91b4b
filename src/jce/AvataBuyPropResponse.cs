using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AvataBuyPropResponse : JceStruct
	{

		private int _ret;

		private string _msg = string.Empty;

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

		public AvataUserIncome income
		{
			get;
			set;
		}

		public AvataUserInfo avataUserInfo
		{
			get;
			set;
		}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.ret, 0);
			_os.Write(this.msg, 1, false);
			// The tag order here matches AvataUsePropResponse exactly. AvataUserLoginResponse puts
			// avataUserInfo at tag 4 instead, so the two layouts cannot be swapped.
			_os.Write(this.income, 2);
			_os.Write(this.avataUserInfo, 3);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.ret = _is.Read(this.ret, 0, false);
			this.msg = _is.Read(this.msg, 1, false);
			this.income = (AvataUserIncome)_is.Read<AvataUserIncome>(this.income, 2, false);
			this.avataUserInfo = (AvataUserInfo)_is.Read<AvataUserInfo>(this.avataUserInfo, 3, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.ret, "ret");
			jceDisplayer.Display(this.msg, "msg");
			jceDisplayer.Display<AvataUserIncome>(this.income, "income");
			jceDisplayer.Display<AvataUserInfo>(this.avataUserInfo, "avataUserInfo");
		}
	}
}
