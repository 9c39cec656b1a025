using System;
using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Represents a hash computation.
	/// </summary>
	[ComVisible(false)]
	public interface IHashTransform : IDisposable
	{
		/// <summary>
		/// Gets the size of the hash.
		/// </summary>
		int HashSize { get; }

		/// <summary>
		/// Processes the specified data.
		/// </summary>
		void Process(byte[] buffer, int offset, int count);

		/// <summary>
		/// Returns the computed hash.
		/// </summary>
		byte[] GetHash();

		/// <summary>
		/// Resets the computation.
		/// </summary>
		void Reset();
	}
}
