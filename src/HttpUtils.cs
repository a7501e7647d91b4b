/*
 * Helpers for percent-encoding text and reading Unix time.
 */
using System;
using System.Text;

class HttpUtils
{
	private HttpUtils() { }

	public static string UrlEncode(string value)
	{
		var stringBuilder = new StringBuilder();
		var array = System.Text.Encoding.UTF8.GetBytes(value);
		for (var i = 0; i < array.Length; ++i)
		{
			// Every UTF-8 byte is escaped, letters included, in lowercase hex: "a" becomes "%61",
			// "é" becomes "%c3%a9".
			stringBuilder.Append("%" + Convert.ToString(array[i], 16).PadLeft(2, '0'));
		}
		return stringBuilder.ToString();
	}

	public static long GetTimeStamp(bool isSecond = true)
	{
		var ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
		long time_stamp;
		if (isSecond)
		{
			// Convert.ToInt64 rounds rather than truncates.
			time_stamp = Convert.ToInt64(ts.TotalSeconds);
		}
		else
		{
			time_stamp = Convert.ToInt64(ts.TotalMilliseconds);
		}
		return time_stamp;
	}
}
