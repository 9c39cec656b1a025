/*
 * Exception thrown by DistinguishedNameFormatter when a decoded relative distinguished name has no
 * attributes.
 */
using System;

namespace Rebex.Security.Certificates
{
	internal class DnFormatterException : Exception
	{
		public DnFormatterException(string message)
			: base(message)
		{
		}

		public DnFormatterException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
