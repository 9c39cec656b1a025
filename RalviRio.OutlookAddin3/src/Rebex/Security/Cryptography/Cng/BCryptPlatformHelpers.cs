using System;
using Microsoft.Win32;
using Rebex.Utils.Functional;

namespace Rebex.Security.Cryptography.Cng {
	internal static class BCryptPlatformHelpers {
		private static readonly Func<bool> _areWin10EllipticCurvesSupporteFunc;
		private static readonly Func<bool> _isCngDllAvailableFunc;

		/// <summary>
		/// Each probe is memoized, so the native check runs at most once per process and later
		/// calls reuse the cached result.
		/// </summary>
		static BCryptPlatformHelpers() {
			_areWin10EllipticCurvesSupporteFunc = areWin10EllipticCurvesSupportedInner;
			_areWin10EllipticCurvesSupporteFunc = FuncUtils.Memoize(_areWin10EllipticCurvesSupporteFunc);

			_isCngDllAvailableFunc = _isCngDllAvailableInner;
			_isCngDllAvailableFunc = FuncUtils.Memoize(_isCngDllAvailableFunc);
		}

		/// <summary>
		/// Test if bcrypt.dll (CNG library) is available in current system. 
		/// </summary>
		/// <remarks>
		/// Tries to open the AES algorithm in the CNG library. Any exception means
		/// that the CNG library is not available.
		/// </remarks>
		private static bool _isCngDllAvailableInner() {
			try {
				using (new BCryptAlgorithmHandle(BCryptAlgorithmName.Aes)) {
					return true;
				}
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Returns true only on Vista-core or Compact systems when both buffers are empty;
		/// inputBuffer and outputBuffer must not be null.
		/// </summary>
		public static bool UseWorkaroundForVistaOrCompactAndSymmetricAlgorithmAndEmptyBuffers(byte[] inputBuffer, byte[] outputBuffer) {
			//Fix issue with Vista + reuse handles for symmetric Algorithms
			if (!Common.IsOsBasedOnWinVistaCore && !Common.IsCompact) {
				return false;
			}
			if (inputBuffer.Length > 0 || outputBuffer.Length > 0) {
				return false;
			}
			return true;
		}

		public static bool IsCngDllAvailable() {
			return _isCngDllAvailableFunc();
		}

		public static bool AreWin10EllipticCurvesSupported() {
			return _areWin10EllipticCurvesSupporteFunc();
		}

		/// <summary>
		/// Opens and uses a brainpoolP256r1 ECDSA key as a probe; older systems report
		/// STATUS_NOT_FOUND, which is taken to mean not supported.
		/// </summary>
		private static bool areWin10EllipticCurvesSupportedInner() {
			try {
				if (Common.IsCompact) {
					return false;
				}
				BCryptAsymmetricAlgorithmDescriptor descriptor = BCryptAsymmetricAlgorithmDescriptor.TryFindDescriptorByComplexName("ecdsa-sha2-brainpoolp256r1");
				if (descriptor == null) {
					return false;
				}
				using (var algorithm = descriptor.CreateAlgorithm()) {
					algorithm.GetPublicKey();
					return true;
				}
			} catch (System.Security.Cryptography.CryptographicException e) {
				// Depends on the hex error text built by ThrowIfNtStatusError; any other CNG
				// failure is rethrown rather than cached as false.
				if (e.Message.Contains("C0000225" /*STATUS_NOT_FOUND*/)) {
					return false;
				}
				throw;
			}
		}
	}
}
