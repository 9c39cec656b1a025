/*
 * Keeps short string values in the Windows Credential Manager as generic credentials, calling into
 * Advapi32 through P/Invoke. GetFullTarget prefixes each name before it reaches the API, so only
 * entries under that prefix are touched. Write stores a value, or deletes the entry when the value
 * is null or empty. Read returns the stored text, or null when there is no entry. The indexer
 * chooses between the throwing Read/Write and the logging SafeRead/SafeWrite, and applies this
 * instance's persistence scope to writes. Buffers returned by CredRead are wrapped in
 * CredentialHandle so that CredFree runs after the data is copied.
 */
using RalviRio.Common;
using System;
using System.Linq;
using System.Text;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

internal sealed class SettingStore
{
	// Naming infos: https://msdn.microsoft.com/en-us/library/windows/desktop/aa375182(v=vs.85).aspx
	private readonly CredentialScope persistance;

	/// <summary>
	/// The indexer's setter passes this scope to every write; the getter never uses it.
	/// </summary>
	public SettingStore(CredentialScope persistance = CredentialScope.Enterprise)
	{
		this.persistance = persistance;
	}

	/// <summary>
	/// Names meant for the indexer; each one becomes the suffix of the stored target name.
	/// </summary>
	public static readonly string ClientLoginAuthenticationKey = "client_autologin_authentication";
	public static readonly string ClientLoginPasswordKey = "client_autologin_password";
	public static readonly string ClientLoginUsernameKey = "client_autologin_username";
	public static readonly string ClientLoginTrustedDeviceTokenKey = "client_autologin_trusteddevicetoken";

	public static readonly string OulookLoginAuthenticationKey = "outlook_autologin_authentication";
	public static readonly string OulookLoginPasswordKey = "outlook_autologin_password";
	public static readonly string OulookLoginUsernameKey = "outlook_autologin_username";
	public static readonly string OulookLoginTrustedDeviceTokenKey = "outlook_autologin_trusteddevicetoken";

	public static readonly string MUAImapDefaultPasswordKey = "mua_imap_default_password";
	public static readonly string MUAImapDefaultUsernameKey = "mua_imap_default_username";
	public static readonly string CmdLineKey = "cmdline";

	/// <summary>
	/// With the default suppressExceptions = true, a failed get logs the error and returns null,
	/// which callers cannot tell apart from a missing entry. A failed set is logged and then
	/// dropped. Pass false to let exceptions reach the caller.
	/// </summary>
	public string this[string name, bool suppressExceptions = true]
	{
		get
		{
			if (!suppressExceptions)
			{
				return Read(name);
			}

			return SafeRead(name);
		}

		set
		{
			if (suppressExceptions)
			{
				SafeWrite(name, value, persistance);
				return;
			}

			Write(name, value, persistance);
		}
	}

	/// <summary>
	/// Win32 error left by CredRead and CredDelete when no credential has the target; Read and
	/// Write treat it as absence rather than failure.
	/// </summary>
	private const int ERROR_NOT_FOUND = 1168;

	/// <summary>
	/// Upper bound that GetFullTarget compares against the character count of the full prefixed
	/// target.
	/// </summary>
	private const int CRED_MAX_GENERIC_TARGET_NAME_LENGTH = 32767;

	/// <summary>
	/// On success the out pointer refers to a buffer allocated by the system, which must be
	/// released with CredFree; Read hands it to CredentialHandle to do that.
	/// </summary>
	[DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
	private static extern bool CredRead(string target, CredentialType type, int reservedFlag, out IntPtr CredentialPtr);

	[DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
	private static extern bool CredWrite([In] ref NativeCredential userCredential, [In] UInt32 flags);

	[DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool CredDelete(string target, CredentialType type, int reservedFlag);

	[DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
	private static extern bool CredFree([In] IntPtr cred);

	public enum CredentialType : uint
	{
		Generic = 1,
		DomainPassword = 2,
		DomainCertificate = 3,
		DomainVisiblePassword = 4,
		GenericCertificate = 5,
		DomainExtended = 6,
		Maximum = 7, // Maximum supported cred type
		MaximumEx = Maximum + 1000, // Allow new applications to run on old OSes
	}

	public enum CredentialScope : uint
	{
		/// <summary>
		/// The persistence: Till logout (aka logoff)
		/// </summary>
		Session = 1,

		/// <summary>
		/// The persistence: Across all later logon sessions on this machine
		/// </summary>
		LocalMachine = 2,

		/// <summary>
		/// The persistence: Like LocalMachine, may also roam with the user's profile
		/// </summary>
		Enterprise = 3
	}

	/// <summary>
	/// Every read, write and delete uses this type, so an entry is identified by its full target
	/// name alone.
	/// </summary>
	private const CredentialType DefaultCredType = CredentialType.Generic;

	/// <summary>
	/// Owns the buffer returned by CredRead. ReleaseHandle frees it with CredFree when the handle
	/// is disposed, so the data must be copied out before then.
	/// </summary>
	private sealed class CredentialHandle : CriticalHandleZeroOrMinusOneIsInvalid
	{
		//Set the existing handle for the SafeHandle.
		internal CredentialHandle(IntPtr preexistingHandle)
		{
			// Set the inherited handle field to reflect the pre--existing resource allocated.                   
			this.SetHandle(preexistingHandle);
		}

		/// <summary>
		/// Copies the native structure and its strings into managed memory, which is why the result
		/// stays usable after the handle is disposed.
		/// </summary>
		internal Credential GetCredential()
		{
			if (!this.IsInvalid)
			{
				// Get the Credential from the mem location
				return Credential.GetCredential((NativeCredential)Marshal.PtrToStructure(this.handle, typeof(NativeCredential)));
			}

			// Throw an exception and handle in the calling method
			throw new InvalidOperationException("Invalid CriticalHandle!");
		}

		//Override the implementation of ReleaseHandle to cleanup. To avoid memory leaks
		protected override bool ReleaseHandle()
		{
			// If the handle was set.
			if (!this.IsInvalid)
			{
				// Free the Memory using OS Implementation of CredFree.
				CredFree(handle);
				// Mark the handle as invalid for future users.
				this.SetHandleAsInvalid();

				return true;
			}
			// There was nothing to cleanup (hence true) but handle is marked as invalid (hence false).
			return false;
		}
	}

	/// <summary>
	/// Sequential layout marshals these fields in declaration order, as the native structure passed
	/// to CredWriteW expects, so their order must not change.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct NativeCredential
	{
		public UInt32 Flags;
		public CredentialType Type;
		public IntPtr TargetName;
		public IntPtr Comment;
		public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
		public UInt32 CredentialBlobSize;
		/// <summary>
		/// Points to UTF-16 characters; their length comes from CredentialBlobSize in bytes, not
		/// from a terminator.
		/// </summary>
		public IntPtr CredentialBlob;
		public UInt32 Persist;
		public UInt32 AttributeCount;
		public IntPtr Attributes;
		public IntPtr TargetAlias;
		public IntPtr UserName;

		//copy data from C# to win32
		internal static NativeCredential GetNativeCredential(Credential cred)
		{
			// Return the copied data into the structure
			return new NativeCredential {
				AttributeCount = 0u,
				Attributes = IntPtr.Zero,
				Comment = IntPtr.Zero,
				TargetAlias = IntPtr.Zero,
				Type = cred.Type,
				Persist = (uint)cred.Persist,
				CredentialBlobSize = cred.CredentialBlobSize,
				TargetName = Marshal.StringToCoTaskMemUni(cred.TargetName),
				CredentialBlob = Marshal.StringToCoTaskMemUni(cred.CredentialBlob),
				UserName = Marshal.StringToCoTaskMemUni(Environment.UserName)
			};
		}
	}

	internal struct Credential
	{
		public UInt32 Flags;
		public CredentialType Type;
		public string TargetName;
		public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
		public UInt32 CredentialBlobSize;
		public string CredentialBlob;
		public CredentialScope Persist;

		//copy data from win32 to C#
		internal static Credential GetCredential(NativeCredential ncred)
		{
			// The blob length in characters is its size in bytes divided by sizeof(char), which is
			// 2, so a 10-byte blob becomes 5 characters. The target name is read up to its null
			// terminator.
			return new Credential {
				CredentialBlobSize = ncred.CredentialBlobSize,
				CredentialBlob = Marshal.PtrToStringUni(ncred.CredentialBlob, (int)ncred.CredentialBlobSize / sizeof(char)),
				TargetName = Marshal.PtrToStringUni(ncred.TargetName),
				Type = ncred.Type,
				Flags = ncred.Flags,
				Persist = (CredentialScope)ncred.Persist
			};
		}
	}

	/// <summary>
	/// Adds a fixed application prefix that ends in an underscore, so the target "cmdline" becomes
	/// that prefix followed by "cmdline". The total length is then checked against
	/// CRED_MAX_GENERIC_TARGET_NAME_LENGTH.
	/// </summary>
	private static string GetFullTarget(string target)
	{
		string fullTarget = $"RalviRio_E18FE535-FFFB-4079-A385-B1A6FC78E927_{target}";

		if (fullTarget.Length > CRED_MAX_GENERIC_TARGET_NAME_LENGTH)
		{
			throw new InvalidOperationException("Target is too long.");
		} else
		{
			return fullTarget;
		}
	}

	/// <summary>
	/// Any exception from Write is logged under "WindowsCredentialLocker" and swallowed, so the
	/// caller gets no sign that nothing was stored.
	/// </summary>
	public static void SafeWrite(string target, string value, CredentialScope persistance = CredentialScope.Enterprise)
	{
		try
		{
			Write(target, value, persistance);
		} catch (Exception ex)
		{
			DebugLog.ExceptionInContext("WindowsCredentialLocker", ex);
		}
	}

	public static void Write(string target, string value, CredentialScope persistance = CredentialScope.Enterprise)
	{
		if (String.IsNullOrEmpty(target))
		{
			throw new ArgumentOutOfRangeException(nameof(target));
		}

		target = GetFullTarget(target);

		if (!String.IsNullOrEmpty(value))
		{
			byte[] byteArray = Encoding.Unicode.GetBytes(value);
			// UTF-16 uses 2 bytes per code unit, so at most 256 code units fit. A 300-character
			// value encodes to 600 bytes and is rejected before any API call.
			if (byteArray.Length > 512)
			{
				throw new ArgumentOutOfRangeException(nameof(value), "The value must not be longer than 512 bytes.");
			}

			var credential = new Credential
			{
				TargetName = target,
				CredentialBlob = value,
				CredentialBlobSize = (uint)byteArray.Length,
				Type = DefaultCredType,
				Persist = persistance
			};

			var customNcredential = NativeCredential.GetNativeCredential(credential);

			bool writingState = CredWrite(ref customNcredential, flags: 0);
			// The error code is read right after the call, which SetLastError = true allows,
			// before any other call can replace it.
			int lasterror = Marshal.GetLastWin32Error();

			if (!writingState)
			{
				throw new Exception($"CredWrite failed with the error code {lasterror}.");
			}
		} else
		{
			// A null or empty value removes the entry, and clearing a name that was never written
			// does not throw.
			bool deletingState = CredDelete(target, DefaultCredType, 0);
			int lasterror = Marshal.GetLastWin32Error();

			if (!deletingState && lasterror != ERROR_NOT_FOUND)
			{
				throw new Exception($"CredDelete failed with the error code {lasterror}.");
			}
		}
	}

	public static string Read(string target)
	{
		if (string.IsNullOrEmpty(target))
		{
			throw new ArgumentOutOfRangeException(nameof(target));
		}

		target = GetFullTarget(target);

		string result;

		//variable used to store credential
		IntPtr credentialPointer;

		//calling native CredRead function to fill pointer variable with blob of data
		var read = CredRead(target, DefaultCredType, 0, out credentialPointer);
		int lasterror = Marshal.GetLastWin32Error();

		//if reading, marshal data into .net friendly structure (Credentials)
		if (read)
		{
			using (var safeCredentialHandle = new CredentialHandle(credentialPointer))
			{
				var tmpCredential = safeCredentialHandle.GetCredential();
#pragma warning disable CS8603 // Possible null reference return.
				result = tmpCredential.CredentialBlob;
#pragma warning restore CS8603 // Possible null reference return.
			}
		} else
		{
			// A missing entry gives null; any other failure throws with the Win32 code.
			if (lasterror == ERROR_NOT_FOUND)
			{
				return null;
			} else
			{
				throw new Exception($"ReadCred failed with the error code {lasterror}.");
			}
		}

		return result;
	}

	public static string SafeRead(string target)
	{
		try
		{
			return Read(target);
		} catch (Exception ex)
		{
			DebugLog.ExceptionInContext("WindowsCredentialLocker", ex);
			return null;
		}
	}
}
