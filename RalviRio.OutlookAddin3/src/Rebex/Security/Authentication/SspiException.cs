using System.Runtime.InteropServices;

namespace Rebex.Security.Authentication
{
	/// <summary>
	/// The exception wrapping errors occurred during memory management.
	/// </summary>
	[ComVisible(false)]
	public class SspiException: ExternalException
	{
		/// <summary>
		/// The error code is exposed through ExternalException.ErrorCode. Only this assembly can
		/// create the exception.
		/// </summary>
		internal SspiException(string message, int errorCode) : base(message, errorCode) { }
	}
}
