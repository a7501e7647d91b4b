/*
 * Groups three nested terminal structs under tags 0, 1 and 2, writes them in that order and reads
 * each back as optional. The same three struct types also appear in NGGHandshake, under tags 7 to
 * 9 there.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
	/// <summary>结构体 NGGRequestTerminalInfoHeader</summary>
	public sealed class NGGRequestTerminalInfoHeader : JceStruct
	{
		public NGGRequestTerminalInfoHeader() {}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write((JceStruct) androidTerminal, 0);
			_os.Write((JceStruct) terminalExtra, 1);
			_os.Write((JceStruct) iosTerminal, 2);
		}

		/// <summary>
		/// No tag is required, so a message can carry any subset of the three terminal structs.
		/// </summary>
		public override void ReadFrom(JceInputStream _is)
		{
			androidTerminal = (AndroidTerminal) _is.Read(androidTerminal, 0, false);
			terminalExtra = (TerminalExtra) _is.Read(terminalExtra, 1, false);
			iosTerminal = (IOSTerminal) _is.Read(iosTerminal, 2, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _ds = new JceDisplayer(_os, _level);
			_ds.Display(androidTerminal, "androidTerminal");
			_ds.Display(terminalExtra, "terminalExtra");
			_ds.Display(iosTerminal, "iosTerminal");
		}

		/// <summary>域 androidTerminal</summary>
		public AndroidTerminal androidTerminal { get; set; }

		/// <summary>域 terminalExtra</summary>
		public TerminalExtra terminalExtra { get; set; }

		/// <summary>域 iosTerminal</summary>
		public IOSTerminal iosTerminal { get; set; }
	}
}
