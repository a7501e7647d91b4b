/*
 * Carries a command type, a byte list payload, a trace string and a sync type, serialized under
 * tags 0 to 3 in that order.
 */
using Wup.Jce;
using System.Text;
using System.Collections.Generic;

namespace jce{
	public sealed class LinkageCommandInfo : JceStruct
	{
		public LinkageCommandInfo()
		{
		}

		public int linkageCommandType
		{
			get
			{
				return this._linkageCommandType;
			}
			set
			{
				this._linkageCommandType = value;
			}
		}

		/// <summary>
		/// Unlike the string field, this list has no initializer and is null until set or read.
		/// </summary>
		public List<byte> cmdData { get; set; }

		public string traceContext
		{
			get
			{
				return this._traceContext;
			}
			set
			{
				this._traceContext = value;
			}
		}

		public int syncType
		{
			get
			{
				return this._syncType;
			}
			set
			{
				this._syncType = value;
			}
		}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.linkageCommandType, 0);
			_os.Write(this.cmdData, 1);
			_os.Write(this.traceContext, 2, false);
			_os.Write(this.syncType, 3);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// Tags 0 and 1 are read with true as the third argument, tags 2 and 3 with false; each
			// call passes the current field value in.
			this.linkageCommandType = _is.Read(this.linkageCommandType, 0, true);
			this.cmdData = ((List<byte>)_is.Read(this.cmdData, 1, true));
			this.traceContext = _is.Read(this.traceContext, 2, false);
			this.syncType = _is.Read(this.syncType, 3, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer _jd = new JceDisplayer(_os, _level);
			_jd.Display(this.linkageCommandType, "linkageCommandType");
			_jd.Display(this.cmdData, "cmdData");
			_jd.Display(this.traceContext, "traceContext");
			_jd.Display(this.syncType, "syncType");
		}
		private int _linkageCommandType;

		/// <summary>
		/// Empty rather than null by default, so WriteTo and Display see a string even when it was
		/// never set.
		/// </summary>
		private string _traceContext = string.Empty;

		private int _syncType;
	}
}
