/*
 * Represents an SSPI handle as a zeroed two-pointer block of unmanaged memory that native calls
 * fill in. The credential and context subclasses release it on Dispose through the matching SSPI
 * call.
 */
using System;
using System.Runtime.ConstrainedExecution;
using Rebex;
using Rebex.Security.Authentication;
using Microsoft.Win32.SafeHandles;
using Rebex.Utils.Interop;

namespace Rebex.Security.Authentication
{
	/// <summary>
	/// Internal class for process based authentication.
	/// </summary>
	internal abstract class SspiHandle : UnmanagedBlock
	{
		public SspiHandle()
			: base(IntPtr.Size * 2)
		{
			SetToInvalid();
		}

		public bool IsZero
		{
			get
			{
				var high = ReadIntPtr(0);
				var low = ReadIntPtr(IntPtr.Size);

				return high == IntPtr.Zero && low == IntPtr.Zero;
			}
		}

		public void SetToInvalid()
		{
			WriteIntPtr(0, IntPtr.Zero);
			WriteIntPtr(IntPtr.Size, IntPtr.Zero);
		}
	}

	internal class CredentialHandle : SspiHandle
	{
		[System.Security.SecuritySafeCritical]
		protected override void Dispose(bool disposing)
		{
			// Releases the handle only when the block exists and the handle was filled in; zeroing
			// it afterwards keeps a repeated Dispose from releasing the same handle twice.
			if (ToIntPtr() != IntPtr.Zero && !IsZero)
			{
				SspiAuthentication.FreeCredentialsHandle(ToIntPtr());
				SetToInvalid();
			}
			base.Dispose(disposing);
		}
	}

	internal class ContextHandle : SspiHandle
	{
		[System.Security.SecuritySafeCritical]
		protected override void Dispose(bool disposing)
		{
			if (ToIntPtr() != IntPtr.Zero && !IsZero)
			{
				SspiAuthentication.DeleteSecurityContext(ToIntPtr());
				SetToInvalid();
			}
			base.Dispose(disposing);
		}
	}
}
