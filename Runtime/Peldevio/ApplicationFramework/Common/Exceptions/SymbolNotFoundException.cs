/*
 * An ApplicationException subtype whose three constructors pass their arguments unchanged to the
 * matching base constructors.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Exceptions
{
	public class SymbolNotFoundException : ApplicationException
	{
		public SymbolNotFoundException() : base()
		{
		}

		public SymbolNotFoundException(string message) : base(message)
		{
		}

		public SymbolNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
