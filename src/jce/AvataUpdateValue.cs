using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AvataUpdateValue : JceStruct
	{

		/// <summary>
		/// Starts at 0, and a fresh instance keeps 0 after ReadFrom if tag 0 is absent from its
		/// input.
		/// </summary>
		private int _lastUsedBotId;

		private string _lastUsedSceneId = string.Empty;

		private string _lastUsedEffectId = string.Empty;

		public int lastUsedBotId
		{
			get
			{
				return this._lastUsedBotId;
			}
			set
			{
				this._lastUsedBotId = value;
			}
		}

		public string lastUsedSceneId
		{
			get
			{
				return this._lastUsedSceneId;
			}
			set
			{
				this._lastUsedSceneId = value;
			}
		}

		public string lastUsedEffectId
		{
			get
			{
				return this._lastUsedEffectId;
			}
			set
			{
				this._lastUsedEffectId = value;
			}
		}

		public override void WriteTo(JceOutputStream _os)
		{
			_os.Write(this.lastUsedBotId, 0);
			_os.Write(this.lastUsedSceneId, 1, false);
			_os.Write(this.lastUsedEffectId, 2, false);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			this.lastUsedBotId = _is.Read(this.lastUsedBotId, 0, false);
			this.lastUsedSceneId = _is.Read(this.lastUsedSceneId, 1, false);
			this.lastUsedEffectId = _is.Read(this.lastUsedEffectId, 2, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.lastUsedBotId, "lastUsedBotId");
			jceDisplayer.Display(this.lastUsedSceneId, "lastUsedSceneId");
			jceDisplayer.Display(this.lastUsedEffectId, "lastUsedEffectId");
		}
	}
}
