using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
	public sealed class AvataUserInfo : JceStruct
	{

		private string _uid = string.Empty;

		private long _leftScore;

		private int _lastUsedBotId;

		private long _intimacy;

		private int _lastCarBotId;

		private string _lastUsedSceneId = string.Empty;

		private string _lastUsedEffectId = string.Empty;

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

		public long leftScore
		{
			get
			{
				return this._leftScore;
			}
			set
			{
				this._leftScore = value;
			}
		}

		/// <summary>
		/// propList starts null. Its elements are AvataPropItem structs, each encoded with that
		/// type's own tags 0 to 4.
		/// </summary>
		public List<AvataPropItem> propList
		{
			get;
			set;
		}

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

		/// <summary>
		/// welfare is a nested AvataWelfare. That type's total counter starts at 5 when
		/// constructed, but this property itself starts null until ReadFrom or a caller assigns it.
		/// </summary>
		public AvataWelfare welfare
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

		public int lastCarBotId
		{
			get
			{
				return this._lastCarBotId;
			}
			set
			{
				this._lastCarBotId = value;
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
			_os.Write(this.uid, 0, false);
			_os.Write(this.leftScore, 1);
			_os.Write(this.propList, 2);
			_os.Write(this.lastUsedBotId, 3);
			_os.Write(this.welfare, 4);
			_os.Write(this.intimacy, 5);
			_os.Write(this.lastCarBotId, 6);
			_os.Write(this.lastUsedSceneId, 7, false);
			_os.Write(this.lastUsedEffectId, 8, false);
		}

		public override void ReadFrom(JceInputStream _is)
		{
			// uid, leftScore and propList, at tags 0 to 2, are read with the required flag set.
			// Tags 3 to 8 pass false and keep their current values when absent.
			this.uid = _is.Read(this.uid, 0, true);
			this.leftScore = _is.Read(this.leftScore, 1, true);
			this.propList = (List<AvataPropItem>)_is.Read<List<AvataPropItem>>(this.propList, 2, true);
			this.lastUsedBotId = _is.Read(this.lastUsedBotId, 3, false);
			this.welfare = (AvataWelfare)_is.Read<AvataWelfare>(this.welfare, 4, false);
			this.intimacy = _is.Read(this.intimacy, 5, false);
			this.lastCarBotId = _is.Read(this.lastCarBotId, 6, false);
			this.lastUsedSceneId = _is.Read(this.lastUsedSceneId, 7, false);
			this.lastUsedEffectId = _is.Read(this.lastUsedEffectId, 8, false);
		}

		public override void Display(StringBuilder _os, int _level)
		{
			JceDisplayer jceDisplayer = new JceDisplayer(_os, _level);
			jceDisplayer.Display(this.uid, "uid");
			jceDisplayer.Display(this.leftScore, "leftScore");
			jceDisplayer.Display<AvataPropItem>(this.propList, "propList");
			jceDisplayer.Display(this.lastUsedBotId, "lastUsedBotId");
			jceDisplayer.Display<AvataWelfare>(this.welfare, "welfare");
			jceDisplayer.Display(this.intimacy, "intimacy");
			jceDisplayer.Display(this.lastCarBotId, "lastCarBotId");
			jceDisplayer.Display(this.lastUsedSceneId, "lastUsedSceneId");
			jceDisplayer.Display(this.lastUsedEffectId, "lastUsedEffectId");
		}
	}
}
