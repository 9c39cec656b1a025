using System;
using Rebex.Diagnostic;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Managed facade of BCrypt's handle.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	sealed class BCryptAlgorithmHandle : IDisposable
	{
		readonly BCryptNative.SafeAlgorithmHandle _algHandle;
		readonly BCryptAlgorithmName _algorithmName;

		bool _disposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="BCryptAlgorithmHandle"/> class.
		/// </summary>
		/// <param name="algorithmName">Name of the algorithm.</param>
		public BCryptAlgorithmHandle(BCryptAlgorithmName algorithmName)
			:this(algorithmName, 0)
		{
		}
        
        public BCryptAlgorithmHandle(BCryptAlgorithmName algorithmName, uint flags)
        {
            _algorithmName = algorithmName;
            // A generic name such as ECDH opens the base provider by algorithm name; for a
            // specialized name, the curve is set right after.
            BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptOpenAlgorithmProvider(out _algHandle, algorithmName.Algorithm, null, flags));

            tryOpenSpecificAlgorithm();

            _disposed = false;
        }

		private void tryOpenSpecificAlgorithm()
		{
			// Only algorithms with a separate specific name need the curve property set; the named
			// P256, P384 and P521 providers already fix their curve.
			if (!_algorithmName.IsGenericAlgorithm())
				return;

			// The curve name is sent as UTF-16 with its trailing null included in the length.
			var task = System.Text.Encoding.Unicode.GetBytes(_algorithmName.SpecificAlgorithmWin32Name);
			BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptSetProperty(this, "ECCCurveName", task, task.Length, 0));
			
		}

		public void Dispose()
		{
			// Calling Dispose twice releases the native handle only once.
			if (_disposed)
				return;

			Dispose(true);

			_disposed = true;
		}

		/// <summary>
		/// Performs an implicit conversion from <see cref="BCryptAlgorithmHandle"/> to <see cref="BCryptNative.SafeAlgorithmHandle"/>.
		/// </summary>
		/// <param name="algorithm">The algorithm.</param>
		public static implicit operator BCryptNative.SafeAlgorithmHandle(BCryptAlgorithmHandle algorithm)
		{
			return algorithm._algHandle;
		}

		void Dispose(bool disposing)
		{
			if (!disposing)
				return;

			_algHandle.Dispose();
		}
	}
}
