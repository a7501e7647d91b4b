/*
 * Writes a readable dump of a Jce struct into a shared StringBuilder. Append dispatches on the
 * runtime type of each value, and for a nested JceStruct it hands the builder back to the struct's
 * own Display with the level raised by one, so nesting and indentation follow the data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Wup.Jce
{
	/// <summary>
	/// Appends one line per field, "name: value", indented by one tab per level. Structs, lists and
	/// maps open a block whose members are one level deeper; byte blobs print as hex.
	/// </summary>
	public class JceDisplayer
	{
		private const int MaxHexBytes = 64;
		private readonly StringBuilder _sb;
		private readonly int _level;

		public JceDisplayer(StringBuilder sb, int level)
		{
			_sb = sb;
			_level = level;
		}

		public void Display<T>(T value, string name)
		{
			Append(value, name, _level);
		}

		public void Display<T>(List<T> value, string name)
		{
			Append(value, name, _level);
		}

		private void Append(object value, string name, int level)
		{
			// Every line, including those of nested values, begins with one tab per level, so
			// level 2 prints two tabs before its text.
			_sb.Append('\t', level);
			if (name != null)
			{
				_sb.Append(name).Append(": ");
			}
			switch (value)
			{
				case null:
					_sb.Append("null\n");
					break;
				case string s:
					_sb.Append('"').Append(s).Append("\"\n");
					break;
				// Byte lists are matched before the general IList case, so they print as hex and
				// not as one line per byte.
				case List<byte> bytes:
					AppendHex(bytes);
					break;
				case byte[] array:
					AppendHex(array);
					break;
				case JceStruct jceStruct:
					_sb.Append("{\n");
					jceStruct.Display(_sb, level + 1);
					_sb.Append('\t', level).Append("}\n");
					break;
				case IDictionary map:
					_sb.Append('{').Append(map.Count).Append("}\n");
					foreach (DictionaryEntry entry in map)
					{
						_sb.Append('\t', level + 1).Append("(\n");
						Append(entry.Key, null, level + 2);
						Append(entry.Value, null, level + 2);
						_sb.Append('\t', level + 1).Append(")\n");
					}
					break;
				case IList list:
					_sb.Append('[').Append(list.Count).Append("]\n");
					foreach (object item in list)
					{
						Append(item, null, level + 1);
					}
					break;
				default:
					// The invariant culture keeps numbers like 1.5 printing with a dot, whatever
					// the device locale.
					_sb.Append(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)).Append('\n');
					break;
			}
		}

		private void AppendHex(IList<byte> bytes)
		{
			_sb.Append('[').Append(bytes.Count).Append(" bytes] ");
			// At most MaxHexBytes bytes are printed; a 100-byte blob prints its 100 count, 64 hex
			// pairs, then "...".
			for (int i = 0; i < bytes.Count && i < MaxHexBytes; i++)
			{
				_sb.Append(bytes[i].ToString("x2"));
			}
			if (bytes.Count > MaxHexBytes)
			{
				_sb.Append("...");
			}
			_sb.Append('\n');
		}
	}
}
