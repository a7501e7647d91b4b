using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class ApaQua : JceStruct
	{

		private string _orig = string.Empty;

		private string _version = string.Empty;

		private string _appName = string.Empty;

		/// <summary>
		/// _appVersion is an int sent at tag 3, separate from the int _appVersionCode at tag 23.
		/// The two are read and written independently of each other.
		/// </summary>
		private int _appVersion;

		private string _channel = string.Empty;

		private string _buildNumber = string.Empty;

		private string _platform = string.Empty;

		/// <summary>
		/// Declared before _sdkVersionName, yet the tags run the other way: sdkVersionName is tag 8
		/// and sdkVersionCode is tag 9. Field order in the class therefore says nothing about wire
		/// order.
		/// </summary>
		private int _sdkVersionCode;

		private string _sdkVersionName = string.Empty;

		/// <summary>
		/// The integer fields have no initializer and start at 0. That 0 is also what a fresh
		/// instance keeps after ReadFrom when a field's tag is absent from the input.
		/// </summary>
		private int _romRootFlag;

		private int _rootState;

		private int _tempRoot;

		private int _clientVmType;

		private int _xResolution;

		private int _yResolution;

		private int _fontSize;

		private string _phoneBrand = string.Empty;

		private string _phoneMode = string.Empty;

		private string _manufacture = string.Empty;

		private string _productName = string.Empty;

		private string _channelId = string.Empty;

		private string _serialNo = string.Empty;

		private int _appVersionCode;

		public string orig
		{
			get
			{
				return this._orig;
			}
			set
			{
				this._orig = value;
			}
		}

		public string version
		{
			get
			{
				return this._version;
			}
			set
			{
				this._version = value;
			}
		}

		public string appName
		{
			get
			{
				return this._appName;
			}
			set
			{
				this._appName = value;
			}
		}

		public int appVersion
		{
			get
			{
				return this._appVersion;
			}
			set
			{
				this._appVersion = value;
			}
		}

		public string channel
		{
			get
			{
				return this._channel;
			}
			set
			{
				this._channel = value;
			}
		}

		public string buildNumber
		{
			get
			{
				return this._buildNumber;
			}
			set
			{
				this._buildNumber = value;
			}
		}

		public string platform
		{
			get
			{
				return this._platform;
			}
			set
			{
				this._platform = value;
			}
		}

		/// <summary>
		/// platformType has no backing field. As an int auto-property it starts at 0 and travels at
		/// tag 7, between platform and sdkVersionName.
		/// </summary>
		public int platformType
		{
			get;
			set;
		}

		public string sdkVersionName
		{
			get
			{
				return this._sdkVersionName;
			}
			set
			{
				this._sdkVersionName = value;
			}
		}

		public int sdkVersionCode
		{
			get
			{
				return this._sdkVersionCode;
			}
			set
			{
				this._sdkVersionCode = value;
			}
		}

		public int romRootFlag
		{
			get
			{
				return this._romRootFlag;
			}
			set
			{
				this._romRootFlag = value;
			}
		}

		public int rootState
		{
			get
			{
				return this._rootState;
			}
			set
			{
				this._rootState = value;
			}
		}

		public int tempRoot
		{
			get
			{
				return this._tempRoot;
			}
			set
			{
				this._tempRoot = value;
			}
		}

		public int clientVmType
		{
			get
			{
				return this._clientVmType;
			}
			set
			{
				this._clientVmType = value;
			}
		}

		public int xResolution
		{
			get
			{
				return this._xResolution;
			}
			set
			{
				this._xResolution = value;
			}
		}

		public int yResolution
		{
			get
			{
				return this._yResolution;
			}
			set
			{
				this._yResolution = value;
			}
		}

		public int fontSize
		{
			get
			{
				return this._fontSize;
			}
			set
			{
				this._fontSize = value;
			}
		}

		public string phoneBrand
		{
			get
			{
				return this._phoneBrand;
			}
			set
			{
				this._phoneBrand = value;
			}
		}

		public string phoneMode
		{
			get
			{
				return this._phoneMode;
			}
			set
			{
				this._phoneMode = value;
			}
		}

		public string manufacture
		{
			get
			{
				return this._manufacture;
			}
			set
			{
				this._manufacture = value;
			}
		}

		public string productName
		{
			get
			{
				return this._productName;
			}
			set
			{
				this._productName = value;
			}
		}

		public string channelId
		{
			get
			{
				return this._channelId;
			}
			set
			{
				this._channelId = value;
			}
		}

		public string serialNo
		{
			get
			{
				return this._serialNo;
			}
			set
			{
				this._serialNo = value;
			}
		}

		public int appVersionCode
		{
			get
			{
				return this._appVersionCode;
			}
			set
			{
				this._appVersionCode = value;
			}
		}

		public override void WriteTo(JceOutputStream _os)
		{
			// Strings are written with an extra false argument, integers with only value and tag.
			// Tags 0 to 23 are written in order and must stay identical to the ones ReadFrom uses.
			_os.Write(this.orig, 0, false);
			_os.Write(this.version, 1, false);
			_os.Write(this.appName, 2, false);
			_os.Write(this.appVersion, 3);
			_os.Write(this.channel, 4, false);
			_os.Write(this.buildNumber, 5, false);
			_os.Write(this.platform, 6, false);
			_os.Write(this.platformType, 7);
			_os.Write(this.sdkVersionName, 8, false);
			_os.Write(this.sdkVersionCode, 9);
			_os.Write(this.romRootFlag, 10);
			_os.Write(this.rootState, 11);
			_os.Write(this.tempRoot, 12);
			_os.Write(this.clientVmType, 13);
			_os.Write(this.xResolution, 14);
			_os.Write(this.yResolution, 15);
			_os.Write(this.fontSize, 16);
			_os.Write(this.phoneBrand, 17, false);
			_os.Write(this.phoneMode, 18, false);
			_os.Write(this.manufacture, 19, false);
			_os.Write(this.productName, 20, false);
			_os.Write(this.channelId, 21, false);
			_os.Write(this.serialNo, 22, false);
			_os.Write(this.appVersionCode, 23);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// orig is the only field read with the required flag set to true. Every later Read
			// passes false and returns the value given to it when its tag is absent.
			this.orig = _is.Read(this.orig, 0, true);
			this.version = _is.Read(this.version, 1, false);
			this.appName = _is.Read(this.appName, 2, false);
			// The Read overload is chosen by the type of the value passed, so the int fields go
			// through the integer Read and keep their int type. Changing a field's type here
			// changes which overload decodes its tag.
			this.appVersion = _is.Read(this.appVersion, 3, false);
			this.channel = _is.Read(this.channel, 4, false);
			this.buildNumber = _is.Read(this.buildNumber, 5, false);
			this.platform = _is.Read(this.platform, 6, false);
			this.platformType = _is.Read(this.platformType, 7, false);
			this.sdkVersionName = _is.Read(this.sdkVersionName, 8, false);
			this.sdkVersionCode = _is.Read(this.sdkVersionCode, 9, false);
			this.romRootFlag = _is.Read(this.romRootFlag, 10, false);
			this.rootState = _is.Read(this.rootState, 11, false);
			this.tempRoot = _is.Read(this.tempRoot, 12, false);
			this.clientVmType = _is.Read(this.clientVmType, 13, false);
			this.xResolution = _is.Read(this.xResolution, 14, false);
			this.yResolution = _is.Read(this.yResolution, 15, false);
			this.fontSize = _is.Read(this.fontSize, 16, false);
			this.phoneBrand = _is.Read(this.phoneBrand, 17, false);
			this.phoneMode = _is.Read(this.phoneMode, 18, false);
			this.manufacture = _is.Read(this.manufacture, 19, false);
			this.productName = _is.Read(this.productName, 20, false);
			this.channelId = _is.Read(this.channelId, 21, false);
			this.serialNo = _is.Read(this.serialNo, 22, false);
			this.appVersionCode = _is.Read(this.appVersionCode, 23, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			// Prints all 24 fields, including platformType, with labels that match the property
			// names. The order follows the tags, and the output is for inspection only.
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.orig, "orig");
			jceDisplayer.Display(this.version, "version");
			jceDisplayer.Display(this.appName, "appName");
			jceDisplayer.Display(this.appVersion, "appVersion");
			jceDisplayer.Display(this.channel, "channel");
			jceDisplayer.Display(this.buildNumber, "buildNumber");
			jceDisplayer.Display(this.platform, "platform");
			jceDisplayer.Display(this.platformType, "platformType");
			jceDisplayer.Display(this.sdkVersionName, "sdkVersionName");
			jceDisplayer.Display(this.sdkVersionCode, "sdkVersionCode");
			jceDisplayer.Display(this.romRootFlag, "romRootFlag");
			jceDisplayer.Display(this.rootState, "rootState");
			jceDisplayer.Display(this.tempRoot, "tempRoot");
			jceDisplayer.Display(this.clientVmType, "clientVmType");
			jceDisplayer.Display(this.xResolution, "xResolution");
			jceDisplayer.Display(this.yResolution, "yResolution");
			jceDisplayer.Display(this.fontSize, "fontSize");
			jceDisplayer.Display(this.phoneBrand, "phoneBrand");
			jceDisplayer.Display(this.phoneMode, "phoneMode");
			jceDisplayer.Display(this.manufacture, "manufacture");
			jceDisplayer.Display(this.productName, "productName");
			jceDisplayer.Display(this.channelId, "channelId");
			jceDisplayer.Display(this.serialNo, "serialNo");
			jceDisplayer.Display(this.appVersionCode, "appVersionCode");
		}
	}
}
