/*
 * Declares Windows CryptoAPI (advapi32), CNG key storage (ncrypt) and certificate (crypt32) entry
 * points, the native structures they take, and a few helpers for calling them from managed code.
 * IsAvailable checks once, under a lock, whether the legacy provider API can be called, and keeps
 * the answer for the life of the process. Calls that return a BOOL are checked with
 * CheckApiCallResult, which turns a zero result into a CryptographicException carrying the last
 * Win32 error. The ncrypt calls return a status code instead and are checked with
 * ThrowIfNtStatusError. Several functions use a two-call pattern: a call with a null buffer
 * reports the size needed, then a second call fills a buffer of that size.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;

using System.Net.Security;
using SecurityStatus = System.Int32;

using Microsoft.Win32.SafeHandles;
using System.Runtime.ConstrainedExecution;
using Rebex.Security.Cryptography.Cng.BCryptNative;

// ReSharper disable InconsistentNaming
#pragma warning disable 1591

namespace Rebex.Security.Cryptography {
	/// <summary>
	/// Holds only static members; the native structs are nested so callers refer to them as
	/// CryptoApi.X.
	/// </summary>
	internal sealed class CryptoApi {
		/// <summary>
		/// Zero flag values for native dwFlags parameters, in int form here and in uint form below,
		/// to match the two parameter types used in the declarations.
		/// </summary>
		public static int NoneFlags = 0;
		public static uint UNoneFlags = 0;
		/// <summary>
		/// Cached result of IsAvailable: null until the first check, then true or false for the
		/// rest of the process.
		/// </summary>
		private static bool? _available;
		private static readonly object _sync = new object();

        /// <summary>
        /// Sequential layout keeps the fields in native order; by the usual Win32 convention cbSize
        /// is set to Marshal.SizeOf of the struct before the call, and rghCertStore points to an
        /// array of cCertStore store handles.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
		public struct CRYPT_DECRYPT_MESSAGE_PARA {
			public int cbSize;
			public int dwMsgAndCertEncodingType;
			public int cCertStore;
			public IntPtr rghCertStore;
			public int dwFlags;
		}

        /// <summary>
        /// Mirrors the native encrypt parameters; ContentEncryptionAlgorithm is embedded by value,
        /// so its OID string and parameter blob are marshalled inside this struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
		public struct CRYPT_ENCRYPT_MESSAGE_PARA {
			public int cbSize;
			public int dwMsgEncodingType;
			///HCRYPTPROV->ULONG_PTR
			public IntPtr hCryptProv;
			public CRYPT_ALGORITHM_IDENTIFIER ContentEncryptionAlgorithm;
			public IntPtr pvEncryptionAuxInfo;
			public int dwFlags;
			public int dwInnerContentType;
		}

        /// <summary>
        /// Extra SSL policy data, reached through pvExtraPolicyPara of CERT_CHAIN_POLICY_PARA;
        /// pwszServerName is marshalled as a pointer to a UTF-16 string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
		public struct SSL_EXTRA_CERT_CHAIN_POLICY_PARA {
			public int cbSize;
			public int dwAuthType;
			public int fdwChecks;
			[MarshalAs(UnmanagedType.LPWStr)] public string pwszServerName;
		}

        [StructLayout(LayoutKind.Sequential)]
		public struct CERT_CHAIN_PARA {
			public IntPtr cbSize;
			public CERT_USAGE_MATCH RequestedUsage;
		}

        /// <summary>
        /// Output of CertVerifyCertificateChainPolicy: dwError is zero when the policy passes, and
        /// lChainIndex and lElementIndex locate the chain element that failed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
		public struct CERT_CHAIN_POLICY_STATUS {
			public int cbSize;
			public int dwError;
			public int lChainIndex;
			public int lElementIndex;
			public IntPtr pvExtraPolicyStatus;
		}

        [StructLayout(LayoutKind.Sequential)]
		public struct CERT_CHAIN_POLICY_PARA {
			public int cbSize;
			public int dwFlags;
			public IntPtr pvExtraPolicyPara;
		}

	    /// <summary>
	    /// Uses double-checked locking: the first read skips the lock once a value is cached, and
	    /// the second check inside the lock keeps two threads from both running the native probe.
	    /// </summary>
	    public static bool IsAvailable {
			get {
				if (_available != null)
					return _available.Value;

				lock (_sync) {
					if(_available==null) {
						// Platforms other than Win32NT and WinCE get false at once, so no native
						// library load is attempted there.
						switch (Environment.OSVersion.Platform) {
							case PlatformID.Win32NT:
							case PlatformID.WinCE:
								_available = TryCryptoApi();
								break;
							default:
								_available = false;
								break;
						}
					}
					return _available.Value;
				}
			}
		}

        [SecuritySafeCritical]
		private static bool TryCryptoApi() {
			// Under Mono the probe is skipped and CryptoAPI is reported as unavailable even on
			// Windows.
			if (Common.IsMono)
				return false;

			// Any exception from the probe, such as a missing DLL or entry point, is read as "not
			// available"; a failing status code does not throw, so a call that returns an error
			// still counts as available.
			try {
				TryCyptoApiInner();
				return true;
			} catch {
				return false;
			}
		}

        [SecurityCritical]
		private static void TryCyptoApiInner() {
			IntPtr phProv;
		    // Null container and provider with provider type 0 and no flags; the call only has to
		    // reach advapi32 without throwing.
		    var status = CryptAcquireContext(out phProv, null, null, 0, 0);

            // A context is released only when the acquire call reported success, because only then
            // does phProv hold a live handle.
            if (status != 0) {
                CryptReleaseContext(phProv, 0);
            }
		}

	    /// <summary>
	    /// Same check with an empty message, so the text ends right after the hex code.
	    /// </summary>
	    public static void CheckApiCallResult(int result) {
	        CheckApiCallResult(result, string.Empty);
	    }

        [SecuritySafeCritical]
		public static void CheckApiCallResult(int result, string errorMessage) {
		    // Meant for BOOL-returning functions, where zero means failure. GetLastWin32Error only
		    // holds the native error if the import was declared with SetLastError = true and
		    // nothing ran between that call and this check. For example, error 5 with message
		    // "open" gives "CryptoApi error: (0x00000005) open".
		    if (result == 0) {
		        var error = Marshal.GetLastWin32Error();
		        throw new CryptographicException(string.Format("CryptoApi error: (0x{0:X8}) {1}", error, errorMessage));
		    }
		}

		/// <summary>
		/// For ncrypt status codes, where zero means success and any other value is an error;
		/// negative codes print as their 32-bit two's-complement hex, e.g. -1 gives 0xFFFFFFFF.
		/// </summary>
		public static void ThrowIfNtStatusError(int error) {
			if (error != 0)
				throw new CryptographicException(string.Format("CNG error (0x{0:X8}).", error));
		}

		/// <summary>
		/// Moves three low bits to higher positions and keeps every other bit. The three target
		/// bits do not overlap the source bits, so the order of the steps does not change the
		/// result. For example, 0x04000001 loses 0x04000000 and gains 0x8000000000, giving
		/// 0x8000000001; 0x100000 becomes 0x40000000000; zero returns zero at once.
		/// </summary>
		public static long ToValidationStatus(long errorCode) {
			if (errorCode == 0)
				return 0;
		
			if ((errorCode & 0x100000L) != 0)
				errorCode = (errorCode & ~0x100000L) | 0x40000000000L;
			if ((errorCode & 0x04000000L) != 0)
				errorCode = (errorCode & ~0x04000000L) | 0x8000000000L;
			if ((errorCode & 0x08000000L) != 0)
				errorCode = (errorCode & ~0x08000000L) | 0x400000000L;
			return errorCode;
		}
		#region API decalrations
		#region ncrypt

		/// <summary>
		/// Returns a status code rather than a BOOL, so its result goes through
		/// ThrowIfNtStatusError; the provider handle it returns is released with NCryptFreeObject.
		/// </summary>
		[DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
		public static extern int NCryptOpenStorageProvider(
			out IntPtr phProvider,
			string pszProviderName,
		/*DWORD*/int dwFlags);

		/// <summary>
		/// pbSignature may be null to get the needed size in pcbResult; cbSignature (index 5) gives
		/// the length of the output array.
		/// </summary>
		[DllImport("ncrypt.dll")]
		public static extern int NCryptSignHash(
			IntPtr hKey,
			IntPtr pPaddingInfo,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 2)]
			byte[] pbHashValue,
		/*DWORD*/int cbHashValue,
			[Out]
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 5)]
			byte[] pbSignature,
		/*DWORD*/int cbSignature,
		/*DWORD*/out int pcbResult,
		/*DWORD*/int dwFlags);

		/// <summary>
		/// Decrypts with a CNG key handle; pbOutput may be null to query the plaintext size in
		/// cbResult, and cbOutput (index 5) sets how many bytes are copied back.
		/// </summary>
		[DllImport("ncrypt.dll")]
				public static extern int NCryptDecrypt(
					IntPtr hKey,
					[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 2)]
					byte[] pbInput,
					/*DWORD*/int cbInput,
					IntPtr pPaddingInfo,
					[Out]
					[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 5)]
					byte[] pbOutput,
					/*DWORD*/int cbOutput,
					/*DWORD*/out int cbResult,
					/*DWORD*/int dwFlags);

		/// <summary>
		/// Opens a named key in a provider opened by NCryptOpenStorageProvider; the key handle is
		/// released with NCryptFreeObject.
		/// </summary>
		[DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
		public static extern int NCryptOpenKey(
			IntPtr hProvider,
			out IntPtr phKey,
			string pszKeyName,
		/*DWORD*/int dwLegacyKeySpec,
		/*DWORD*/int dwFlags);

		/// <summary>
		/// pszBlobType names the export format; call first with a null pbOutput to learn the size
		/// in cbResult, then again with a buffer of that size.
		/// </summary>
		[DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
		public static extern int NCryptExportKey(
			IntPtr keyHandle,
			IntPtr exportKeyHandle,
			[MarshalAs(UnmanagedType.LPWStr)] string pszBlobType,
			/*NCryptBufferDesc*/IntPtr  pParameterList,
			[Out]
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 5)]
			byte[] pbOutput,
		/*DWORD*/int cbOutput,
		/*DWORD*/out int cbResult,
		/*DWORD*/int dwFlags);

		/// <summary>
		/// Reads a named property into a byte buffer; a null pbOutput returns only the needed
		/// length in cbResult.
		/// </summary>
		[DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
		public static extern int NCryptGetProperty(
			IntPtr hObject,
			[MarshalAs(UnmanagedType.LPWStr)] string pszProperty,
			/*__out_bcount_part_opt(cbOutput, *pcbResult)*/
			[Out]
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3)]
			byte[] pbOutput,
		/*DWORD*/ int cbOutput,
		/*__out*/out int cbResult,
		/*DWORD*/int dwFlags);

        /// <summary>
        /// Unlike the other ncrypt imports this one also sets the last Win32 error, but its return
        /// value is still a status code with zero meaning success.
        /// </summary>
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int NCryptSetProperty(
            /*NCRYPT_HANDLE*/IntPtr hObject,                 // Object to be modified
            string propertyName,                            // The property name
            byte[] inputBytes,                              // The property bytes
            /*DWORD*/int inputBytesSize,                    // Number of property bytes
            uint flags);                                    // Flags

        /// <summary>
        /// In CNG, properties set on a newly created or imported key before this call take effect
        /// when the key is finalized.
        /// </summary>
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int NCryptFinalizeKey(
            /*NCRYPT_KEY_HANDLE */IntPtr hKey,                   // Key to be finalized
            uint dwFlags);                                  // Flags

        [DllImport("ncrypt.dll")]
        public static extern int NCryptFreeObject(
            IntPtr hObject);

        /// <summary>
        /// On success CNG also frees the key handle, so it must not be passed to NCryptFreeObject
        /// afterwards.
        /// </summary>
        [DllImport("ncrypt.dll")]
        public static extern int NCryptDeleteKey(
            IntPtr hKey,
        /*DWORD*/int dwFlags);

        /// <summary>
        /// The parameter list is passed by reference, so a BCryptBufferDesc must always be
        /// supplied; the new key handle is returned through phKey.
        /// </summary>
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int NCryptImportKey(
            /*NCRYPT_PROV_HANDLE*/IntPtr hProvider,
            /*NCRYPT_KEY_HANDLE */IntPtr hImportKey,
            /*LPCWSTR           */string pszBlobType,
            /*NCryptBufferDesc  **/[In]  ref BCryptBufferDesc pParameterList,
            /*NCRYPT_KEY_HANDLE */out IntPtr phKey,
            /*PBYTE             */byte[] pbData,
            /*DWORD             */int cbData,
            /*DWORD             */uint dwFlags);

		#endregion ncrypt

		#region crypt32
		/// <summary>
		/// lpszStoreProvider is an IntPtr because predefined store providers are small integer
		/// values passed in place of a string pointer; a zero result means failure, and the store
		/// is closed with CertCloseStore.
		/// </summary>
		[DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr CertOpenStore(
			IntPtr lpszStoreProvider,
		/*DWORD*/int dwMsgAndCertEncodingType,
			IntPtr hCryptProv,
		/*DWORD*/int dwFlags,
			[MarshalAs(UnmanagedType.LPWStr)] string pvPara);

		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CertCloseStore(
			IntPtr hCertStore,
		/*DWORD*/int dwFlags);

		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CertAddCertificateContextToStore(
			IntPtr hCertStore,
			IntPtr pCertContext,
		/*DWORD*/int dwAddDisposition,
			IntPtr ppStoreContext);

		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CertDeleteCertificateFromStore(
			IntPtr pCertContext);

		/// <summary>
		/// Each call takes the previous context and frees it, returning the next one, or zero once
		/// the store is exhausted.
		/// </summary>
		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern IntPtr CertEnumCertificatesInStore(
			IntPtr hCertStore,
			IntPtr pPrevCertContext);

		/// <summary>
		/// pfCallerFreeProv tells whether the caller owns the returned handle, and pdwKeySpec tells
		/// whether it is a CNG key handle or a legacy provider handle, which decides how it is
		/// released.
		/// </summary>
		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CryptAcquireCertificatePrivateKey(
			IntPtr pCert,
		/*DWORD*/uint dwFlags,
			IntPtr pvReserved,
			out IntPtr phCryptProv,
		/*DWORD*/out int pdwKeySpec,
		/*BOOL*/out int pfCallerFreeProv);

		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CryptFindCertificateKeyProvInfo(
			IntPtr pCert,
		/*DWORD*/uint dwFlags,
			IntPtr pvReserved);

		/// <summary>
		/// Every context from CertCreateCertificateContext, CertDuplicateCertificateContext or the
		/// store functions is released with this call.
		/// </summary>
		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CertFreeCertificateContext(
			IntPtr pCertContext);

		/// <summary>
		/// Adds a reference to the same context instead of copying it, so each duplicate needs its
		/// own CertFreeCertificateContext.
		/// </summary>
		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern IntPtr CertDuplicateCertificateContext(
			IntPtr pCertContext);

		/// <summary>
		/// Pass IntPtr.Zero for pvData to get the property size in pcbData.
		/// </summary>
		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CertGetCertificateContextProperty(
			IntPtr pCertContext,
						/*DWORD*/int dwPropId,
						IntPtr pvData,
						/*DWORD*/ out int pcbData);

        /// <summary>
        /// Like enumeration, the previous context passed in is freed by the call, so a search loop
        /// passes back what the last call returned.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertFindCertificateInStore(
            IntPtr hCertStore,
                        /*DWORD*/int dwCertEncodingType,
                        /*DWORD*/int dwFindFlags,
                        /*DWORD*/int dwFindType,
                        [In]
                        /*const void* */IntPtr pvFindPara,
            IntPtr pPrevCertContext);

        /// <summary>
        /// Builds a context from DER-encoded certificate bytes; cbCertEncoded (index 2) gives the
        /// array length.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertCreateCertificateContext(
                    /*DWORD */int dwCertEncodingType,
                    /*const BYTE * */[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 2)] byte[] pbCertEncoded,
            /*DWORD */int cbCertEncoded);

		/// <summary>
		/// The chain context returned through ppChainContext is released with
		/// CertFreeCertificateChain.
		/// </summary>
		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CertGetCertificateChain(
			IntPtr hChainEngine,
			IntPtr pCertContext,
						/*LPFILETIME*/IntPtr pTime,
						/*HCERTSTORE*/IntPtr hAdditionalStore,
			ref CERT_CHAIN_PARA pChainPara,
						/*DWORD*/uint dwFlags,
			IntPtr pvReserverd,
			out IntPtr ppChainContext);

		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern void CertFreeCertificateChain(
			IntPtr pChainContext);

		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CertGetIntendedKeyUsage(
			/*DWORD*/ int dwCertEncodingType,
					  IntPtr pCertInfo,
			/*BYTE **/out int pbKeyUsage,
			/*DWORD*/ int cbKeyUsage);

        /// <summary>
        /// Two calls are used here too: a zero pUsage returns the needed byte count in pcbUsage,
        /// and the second call fills a buffer of that size.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern int CertGetEnhancedKeyUsage(
                    /*PCCERT_CONTEXT */IntPtr pCertContext,
                    /*DWORD*/uint dwFlags,
                    /*PCERT_ENHKEY_USAGE*/IntPtr pUsage,
                    /*DWORD*/ref int pcbUsage);

        /// <summary>
        /// This overload links the certificate to a key container described by CRYPT_KEY_PROV_INFO,
        /// whose strings are marshalled as UTF-16 pointers for the duration of the call.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern int CertSetCertificateContextProperty(
                    /*PCCERT_CONTEXT */IntPtr pCertContext,
            /*DWORD*/int dwPropId,
            /*DWORD*/int dwFlags,
            ref CRYPT_KEY_PROV_INFO pvData);
        /// <summary>
        /// This overload passes a CNG key handle; marshalling a SafeHandle passes its raw value and
        /// keeps the handle alive until the call returns.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern int CertSetCertificateContextProperty(
                    /*PCCERT_CONTEXT */IntPtr pCertContext,
            /*DWORD*/int dwPropId,
            /*DWORD*/int dwFlags,
            SafeNCryptKeyHandle handle);

		/// <summary>
		/// pPfx points to a blob holding the PFX bytes; a zero result means the import failed.
		/// </summary>
		[DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr PFXImportCertStore(
			IntPtr pPfx,
			string szPassword,
					/*DWORD*/ uint dwFlags);

		[DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int PFXExportCertStoreEx(
			IntPtr hStore,
			IntPtr pPfx,
			string szPassword,
			IntPtr pvReserved,
					/*DWORD*/ uint dwFlags);

		[DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int PFXVerifyPassword(
			IntPtr pPfx,
			string szPassword,
					/*DWORD*/int dwFlags);

		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int PFXIsPFXBlob(IntPtr pPfx);
		#endregion crypt32

		#region advapi

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptGetProvParam(
			IntPtr hProv,
					/*DWORD*/int dwParam,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 4)] byte[] pbData,
					/*DWORD*/ref int pdwDataLen,
					/*DWORD*/int dwFlags);

		/// <summary>
		/// Bound to RtlZeroMemory to clear unmanaged buffers, such as exported key material, before
		/// they are freed.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory")]
		public static extern bool ZeroMemory(
			IntPtr Destination,
			int Length);

		/// <summary>
		/// pszObjId is marshalled as an ANSI string, overriding the struct's Unicode CharSet,
		/// because native OID strings are single-byte.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct CRYPT_ALGORITHM_IDENTIFIER {
            [MarshalAs(UnmanagedType.LPStr)]
            public string pszObjId;
            public CRYPT_OBJID_BLOB Parameters;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CERT_USAGE_MATCH
        {
            public System.UInt16 dwType;
            public CTL_USAGE Usage;
        }

        /// <summary>
        /// rgpszUsageIdentifier points to an array of cUsageIdentifier ANSI OID string pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CTL_USAGE
        {
            /// DWORD->unsigned int
            public int cUsageIdentifier;

            /// LPSTR*
            public System.IntPtr rgpszUsageIdentifier;
        }

		/// <summary>
		/// The entry point is named explicitly as the wide-character variant to match the Unicode
		/// string parameters.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "CryptAcquireContextW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int CryptAcquireContext(
			out IntPtr hProv,
			string pszContainer,
			string pszProvider,
					/*DWORD*/ int dwProvType,
			uint dwFlags);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptReleaseContext(
					/*HCRYPTPROV*/IntPtr hProv,
					/*DWORD*/ int dwFlags);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptGetUserKey(
			IntPtr hProv,
					/*DWORD*/uint dwKeySpec,
			out IntPtr hUserKey);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptDestroyKey(
			IntPtr hKey);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptCreateHash(
			IntPtr hProv,
			int algID,
			IntPtr hKey,
					/*DWORD*/ int dwFlags,
			out IntPtr phHash);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptDestroyHash(
			IntPtr hHash);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptHashData(
			IntPtr hHash,
			byte[] pbData,
			int dwDataLen,
					/*DWORD*/ int dwFlags);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptSetHashParam(
			IntPtr hHash,
					/*DWORD*/int dwParam,
			byte[] pbData,
					/*DWORD*/int dwFlags);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptGetHashParam(
			IntPtr hHash,
					/*DWORD*/int dwParam,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 4)] byte[] pbData,
					/*DWORD*/ref int pdwDataLen,
					/*DWORD*/int dwFlags);

		/// <summary>
		/// pbSignature may be null to get the signature size in pdwSigLen; pdwSigLen (index 5) also
		/// sets how many bytes come back.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptSignHash(
			IntPtr hHash,
					/*DWORD*/int dwKeySpec,
			IntPtr sDescription,
					/*DWORD*/ int dwFlags,
			[Out]
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 5)]
			byte[] pbSignature,
					/*DWORD*/ref int pdwSigLen);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptVerifySignature(
			IntPtr hHash,
			byte[] pbSignature,
					/*DWORD*/int dwSigLen,
			IntPtr hPubKey,
			IntPtr sDescription,
					/*DWORD*/ int dwFlags);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptGenKey(
					/*HCRYPTPROV*/IntPtr hProv,
					/*ALG_ID*/int algID,
		/*DWORD*/uint dwFlags,
			out IntPtr phKey);

		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CryptImportPublicKeyInfo(
            /*HCRYPTPROV */IntPtr hProv,
            /*DWORD */int dwCertEncodingType,
            /*PCERT_PUBLIC_KEY_INFO */IntPtr pInfo,
			out IntPtr phKey);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CRYPT_OBJID_BLOB {
            public int cbData;
            public IntPtr pbData;
        }

		/// <summary>
		/// Decrypts in place: pdwDataLen goes in as the ciphertext length and comes back as the
		/// plaintext length.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptDecrypt(
					/*HCRYPTKEY*/IntPtr hKey,
					/*HCRYPTHASH*/IntPtr hHash,
					/*BOOL*/int final,
					/*DWORD*/ int dwFlags,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 4)] byte[] pbData,
					/*DWORD*/ref int pdwDataLen);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptDecrypt(
			IntPtr hKey,
			IntPtr hHash,
					/*BOOL*/int final,
					/*DWORD*/int dwFlags,
			IntPtr pbData,
					/*DWORD*/ref int pdwDataLen);

		/// <summary>
		/// Encrypts in place: pdwDataLen goes in as the plaintext length and comes back as the
		/// ciphertext length, while dwBufLen is the capacity of pbData, which must leave room for
		/// padding.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptEncrypt(
			IntPtr hKey,
			IntPtr hHash,
					/*BOOL*/int final,
					/*DWORD*/int dwFlags,
			IntPtr pbData,
					/*DWORD*/ref int pdwDataLen,
					/*DWORD*/int dwBufLen);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptImportKey(
			IntPtr hProv,
			IntPtr pbData,
					/*DWORD*/ int dwDataLen,
			IntPtr hPubKey,
					/*DWORD*/int dwFlags,
			out IntPtr phKey);

		/// <summary>
		/// Call with a zero pbData to get the blob size in pdwbDataLen, then call again with a
		/// buffer of that size.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptExportKey(
			IntPtr hKey,
			IntPtr hExpKey,
					/*DWORD*/int dwBlobType,
					/*DWORD*/int dwFlags,
			IntPtr pbData,
					/*DWORD*/ref int pdwbDataLen);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptSetKeyParam(
			IntPtr hKey,
					/*DWORD*/int dwParam,
			IntPtr pbData,
					/*DWORD*/int dwFlags);

		/// <summary>
		/// Array overload of CryptSetKeyParam for callers that hold the value as managed bytes
		/// rather than unmanaged memory.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int CryptSetKeyParam(
			IntPtr hKey,
					/*DWORD*/int dwParam,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 4)] byte[] pbData,
					/*DWORD*/int dwFlags);
        
        /// <summary>
        /// Fills the first dwLen bytes of pbBuffer with random data from the provider handle.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int CryptGenRandom(
            IntPtr hProv,
            int dwLen,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 4)] byte[] pbBuffer);

		#endregion advapi

		#region crypt32.dll
		/// <summary>
		/// pszPolicyOID takes a predefined policy identifier value. A nonzero return only means the
		/// check ran; whether the chain passed is reported in pPolicyStatus.dwError.
		/// </summary>
		[DllImport("crypt32.dll", SetLastError = true)]
		public static extern int CertVerifyCertificateChainPolicy(
			IntPtr pszPolicyOID,
			IntPtr pChainContext,
			ref CERT_CHAIN_POLICY_PARA pPolicyPara,
			ref CERT_CHAIN_POLICY_STATUS pPolicyStatus);
		#endregion crypt32.dll

		#region crypto structures

		/// <summary>
		/// The first four fields form the 8-byte blob header and the last three the 12-byte RSA
		/// public key header, together the 20 bytes at the start of a CryptoAPI public key blob.
		/// The modulus follows as bitlen/8 little-endian bytes, e.g. 256 bytes for bitlen 2048.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RSAPUBKEY {
			public byte bType;
			public byte bVersion;
			public short reserved;
			public UInt32 aiKeyAlg;
			public UInt32 magic;
			public UInt32 bitlen;
			public UInt32 pubexp;
		}

		/// <summary>
		/// Describes the key container and provider a certificate is bound to; dwKeySpec chooses
		/// which key pair in the container is used.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct CRYPT_KEY_PROV_INFO {

			/// LPWSTR->WCHAR*
			[MarshalAs(UnmanagedType.LPWStr)]
			public string pwszContainerName;

			/// LPWSTR->WCHAR*
			[MarshalAs(UnmanagedType.LPWStr)]
			public string pwszProvName;

			/// DWORD->unsigned int
			public int dwProvType;

			/// DWORD->unsigned int
			public uint dwFlags;

			/// DWORD->unsigned int
			public int cProvParam;

			/// PCRYPT_KEY_PROV_PARAM*
			public System.IntPtr rgProvParam;

			/// DWORD->unsigned int
			public int dwKeySpec;
		}
		#endregion crypto structures
		#endregion API decalrations
	}
}
