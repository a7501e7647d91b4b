/*
 * Holds a control type, an AudioPlayInfo, an error code and an error message under tags 0 to 3.
 * Only controlType is required on read.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 PlayCommandInfo</summary>
	public sealed class PlayCommandInfo : JceStruct
	{
		public PlayCommandInfo() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(controlType, 0);
			// playInfo goes through the struct overload when written, and on read it is cast back
			// to AudioPlayInfo.
			_os.Write((JceStruct) playInfo, 1);
			_os.Write(errCode, 2);
			_os.Write(errMsg, 3, false);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			controlType = _is.Read(controlType, 0, true);
			playInfo = (AudioPlayInfo) _is.Read(playInfo, 1, false);
			errCode = _is.Read(errCode, 2, false);
			errMsg = _is.Read(errMsg, 3, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(controlType, "controlType");
			_ds.Display(playInfo, "playInfo");
			_ds.Display(errCode, "errCode");
			_ds.Display(errMsg, "errMsg");
		}

		/// <summary>域 controlType</summary>
		public int controlType { get; set; }

		/// <summary>域 playInfo</summary>
		public AudioPlayInfo playInfo { get; set; }

		/// <summary>域 errCode</summary>
		public int errCode { get; set; }

		/// <summary>
		/// errMsg starts as string.Empty, so it holds an empty string rather than null when no
		/// error text has been set.
		/// </summary>
		private string _errMsg = string.Empty;
		/// <summary>域 errMsg</summary>
		public string errMsg { get { return _errMsg; } set { _errMsg = value; } }
	}
}
