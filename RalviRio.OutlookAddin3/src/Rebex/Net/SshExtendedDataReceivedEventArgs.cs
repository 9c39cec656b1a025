using System;

namespace Rebex.Net
{
	/// <summary>
	/// Represents data received in the extended data stream.
	/// </summary>
	/// <remarks>
	/// Users don't have to create instances of this class; only properties
	/// and methods listed here are relevant.
	/// </remarks>
	/// <threadsafety instance="false"/>
	[global::System.Serializable]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class SshExtendedDataReceivedEventArgs : EventArgs
	{
		private readonly byte[] _data;
		private readonly int _code;

		/// <summary>
		/// Returns the data from the buffer.
		/// </summary>
		/// <returns>The byte array.</returns>
		public byte[] GetData()
		{
			// Returns the stored array itself, so changes made by one handler are seen by later
			// readers.
			return _data;
		}

		/// <summary>
		/// Gets the length of the data.
		/// </summary>
		/// <value></value>
		public int Length
		{
			get { return _data.Length; }
		}

		/// <summary>
		/// Returns extended data type code.
		/// </summary>
		/// <value></value>
		public int TypeCode
		{
			get { return _code; }
		}

		internal SshExtendedDataReceivedEventArgs(int code, byte[] buffer, int offset, int count)
		{
			_code = code;
			_data = new byte[count];
			// Copies the slice so the event keeps its own bytes even if the caller reuses the
			// buffer; offset 4 and count 3 copy buffer[4] to buffer[6].
			Array.Copy(buffer, offset, _data, 0, count);
		}
	}
}
