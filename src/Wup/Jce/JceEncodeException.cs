using System;

namespace Wup.Jce
{
	/// <summary>
	/// JCE编码异常
	/// </summary>
	public class JceEncodeException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the JceEncodeException class.
		/// </summary>
		public JceEncodeException( string str ) : base( str )
		{
		}
	}

}
