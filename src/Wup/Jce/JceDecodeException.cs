using System;

namespace Wup.Jce
{
	/// <summary>
	/// JCE解码异常
	/// </summary>
	public class JceDecodeException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the JceDecodeException class.
		/// </summary>
		public JceDecodeException( string str ) : base( str )
		{
		}
	}
}
