// Stands in for the plain Java objects the Android host hands to C#: java.util.List, java.lang.Integer,
// and the host's response objects that carry a `byte[] bData` field (read through AndroidJNI).
// C# calls their methods by Java name through AndroidJavaObject (the engine stand-in falls back to a
// method of that name on the held object).
using System.Collections.Generic;

namespace Services
{
    /// <summary>java.util.ArrayList as C# sees it: size(), get(i).</summary>
    public class JavaList
    {
        readonly List<object> items = new List<object>();
        public JavaList() { }
        public JavaList(IEnumerable<object> values) { items.AddRange(values); }
        public int size() => items.Count;
        public object get(int index) => items[index];
        public bool add(object value) { items.Add(value); return true; }
        public override string ToString() => "[" + string.Join(", ", items) + "]";
    }

    /// <summary>java.lang.Integer: intValue().</summary>
    public class JavaInteger
    {
        readonly int value;
        public JavaInteger(int value) { this.value = value; }
        public int intValue() => value;
        public override string ToString() => value.ToString();
    }

    /// <summary>A host object holding encoded bytes in its field bData (network responses, location data).</summary>
    public class JavaBytes
    {
        public byte[] bData;
        public JavaBytes(byte[] data) { bData = data; }
        public override string ToString() => "bData[" + (bData == null ? "null" : bData.Length.ToString()) + "]";
    }
}
