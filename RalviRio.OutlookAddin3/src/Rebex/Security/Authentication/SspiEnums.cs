/*
 * Holds the four SSPI context size fields and three SSPI enums for credential direction, data
 * representation and context requirements. The two Flags enums combine bitwise, so Inbound |
 * Outbound is 3.
 */
using System;
using System.Runtime.InteropServices;

namespace Rebex.Security.Authentication
{
	/// <summary>
	/// The four int fields are declared in the native structure's order.
	/// </summary>
	internal struct SecPkgContext_Sizes
	{
		public int cbMaxToken;
		public int cbMaxSignature;
		public int cbBlockSize;
		public int cbSecurityTrailer;
	}

	/// <summary>
	/// SSPI credential usage.
	/// </summary>
	[ComVisible(false)]
	[Flags]
	public enum SspiCredentialUsage
	{
		Inbound = 1,
		Outbound = 2
	}

	/// <summary>
	/// SSPI data representation.
	/// </summary>
	[ComVisible(false)]
	public enum SspiDataRepresentation
	{
		Native = 16,
		Network = 0
	}

	/// <summary>
	/// SSPI requirements.
	/// </summary>
	[Flags]
	[ComVisible(false)]
	public enum SspiRequirements
	{
		Delegation = 1,
		MutualAuthentication = 2,
		Confidentiality = 16,
		Connection = 2048,
		Integrity = 65536
	}
}
