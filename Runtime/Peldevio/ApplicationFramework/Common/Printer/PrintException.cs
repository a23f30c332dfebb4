using System;

namespace Peldevio.ApplicationFramework.Common.Printer
{
	/// <summary>
	/// Custom PrintException.
	/// </summary>
	public class PrintException : Exception
	{

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message">A message to add.</param>
		public PrintException( string message )
			: base( message )
		{			
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message">A messate to add.</param>
		/// <param name="innerException">The detailed exception.</param>
		public PrintException( string message, Exception innerException )
			: base( message, innerException )
		{
		}
	}
}
