using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AvataUserLoginResponse : JceStruct
	{

		private int _ret;

		private string _msg = string.Empty;

		private int _loginType;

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

		public int loginType
		{
			get
			{
				return this._loginType;
			}
			set
			{
				this._loginType = value;
			}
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
			_os.Write(this.income, 2);
			_os.Write(this.loginType, 3);
			// avataUserInfo goes out last at tag 4. ReadFrom reads the same tag and casts the
			// generic result to AvataUserInfo, which starts null on a new instance.
			_os.Write(this.avataUserInfo, 4);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.ret = _is.Read(this.ret, 0, false);
			this.msg = _is.Read(this.msg, 1, false);
			this.income = (AvataUserIncome)_is.Read<AvataUserIncome>(this.income, 2, false);
			this.loginType = _is.Read(this.loginType, 3, false);
			this.avataUserInfo = (AvataUserInfo)_is.Read<AvataUserInfo>(this.avataUserInfo, 4, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.ret, "ret");
			jceDisplayer.Display(this.msg, "msg");
			jceDisplayer.Display<AvataUserIncome>(this.income, "income");
			jceDisplayer.Display(this.loginType, "loginType");
			jceDisplayer.Display<AvataUserInfo>(this.avataUserInfo, "avataUserInfo");
		}
	}
}
