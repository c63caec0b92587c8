/*
 * Exception raised by the licensing classes, for example for an application name outside 5 to 10
 * characters or a missing device ID.
 */
using System;

namespace Zentevo.Tools.PDA.Licensing
{
	/// <summary>
	/// Summary description for LicensingException.
	/// </summary>
	internal class LicensingException : ApplicationException
	{
		public LicensingException(string message) : base(message)
		{
		}

		public LicensingException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
