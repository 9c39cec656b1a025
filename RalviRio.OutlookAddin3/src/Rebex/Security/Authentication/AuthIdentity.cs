/*
 * Packs a user name, domain and password for native code. Each string is marshaled as a
 * wide-character pointer followed by its length field. The constructor works out those lengths
 * itself and sets the Unicode flag in Flags.
 */
using System;
using Rebex.Security.Authentication;
using System.Runtime.InteropServices;

namespace Rebex.Security.Authentication
{
	/// <summary>
	/// Identifier of NTLMv1 or NTLMv2 user.
	/// </summary>
	[StructLayout(LayoutKind.Sequential), CLSCompliant(false)]
	internal struct AuthIdentity
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string UserName;
		internal int UserNameLength;
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string Domain;
		internal int DomainLength;
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string Password;
		internal int PasswordLength;
		internal int Flags;

		/// <summary>
		/// Constructor
		/// </summary>
		internal AuthIdentity(String userName, String password, String domain)
		{
			UserName = userName;
			// Lengths count UTF-16 characters, not bytes, and a null string gets 0.
			UserNameLength = ((userName == null) ? 0 : userName.Length);
			Password = password;
			PasswordLength = ((password == null) ? 0 : password.Length);
			Domain = domain;
			DomainLength = ((domain == null) ? 0 : domain.Length);
			Flags = SspiAuthentication.SEC_WINNT_AUTH_IDENTITY_UNICODE;
		}
	}
}
