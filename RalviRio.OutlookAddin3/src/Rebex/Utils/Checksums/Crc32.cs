using System;
using System.Linq;
using System.IO;

namespace Rebex.Utils.Checksums {
	/// <summary>
	/// Computes CRC-32 checksum check sum.
	/// </summary>
	/// <remarks>
	/// This class implements the standard CRC-32 algorithm.
	/// Uses precomputed CRC lookup table to increase performance.
	/// </remarks>
	/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc32"]/summary/*' />
	internal class Crc32 {

		/// <summary>
		/// Table for the reflected polynomial 0xEDB88320, processing the least significant bit
		/// first.
		/// </summary>
		static uint[] _lookup;

		uint _checksum;

		static Crc32() {
			_lookup = new uint[256];

			for (int i = 0; i < 256; i++) {
				uint crc = (uint)i;
				for (int j = 0; j < 8; j++) {
					uint lsb = (crc & 1u);
					crc = crc >> 1;
					if (lsb != 0) {
						crc = crc ^ 0xedb88320u;
					}
				}
				_lookup[i] = crc;
			}

		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc32"]/constructor/*' />
		public Crc32() {
			this.Reset();
		}


		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc32"]/Reset[@name="Reset"]/*' />
		public void Reset() {
			// The register is kept inverted: starting at all ones, and Checksum applies the final
			// complement, so an empty input reads as 0.
			_checksum = 0xffffffffu;
		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc32"]/Checksum[@name="Checksum"]/*' />
		public long Checksum {
			get { return ~_checksum & 0xffffffffu; }
			set { _checksum = ~(uint)value; }
		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc32"]/Process[@name="Process(byte)"]/*' />
		public void Process(byte data) {
			// Only the low byte of the register selects the table entry, so the index is always 0
			// to 255.
			_checksum = (_checksum >> 8) ^ _lookup[(data ^ ((int)_checksum)) & 0xff];
		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc32"]/Process[@name="Process(Byte[],Int32,Int32)"]/*' />
		public void Process(byte[] data, int offset, int count) {
			for (int i = 0; i < count; i++) {
				// Operator precedence makes this data ^ (checksum & 0xff), which equals the masked
				// form because data is a byte.
				_checksum = (_checksum >> 8) ^ _lookup[data[offset++] ^ ((int)_checksum) & 0xff];
			}
		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc32"]/Process[@name="Process(Byte[])"]/*' />
		public void Process(byte[] data) {
			Process(data, 0, data.Length);
		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc32"]/Process[@name="Process(Stream)"]/*' />
		public void Process(System.IO.Stream input) {

			byte[] buffer = new byte[1024];
			for (; ; ) {
				// Reads until the stream returns 0, so the checksum covers everything from the
				// current position to the end.
				int bytesRead = input.Read(buffer, 0, buffer.Length);
				if (bytesRead == 0) {
					break;
				}
				Process(buffer, 0, bytesRead);
			}
		}


		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc32"]/Process[@name="Process(Stream, Int64)"]/*' />
		public void Process(Stream input, long count) {

			byte[] buffer = new byte[1024];

			while (count > 0) {
				// Never asks for more than the remaining count, so bytes past count stay unread in
				// the stream.
				int actual = (int)Math.Min(count, buffer.Length);
				actual = input.Read(buffer, 0, actual);
				// Stops early at end of stream, so fewer than count bytes may be checksummed with
				// no error.
				if (actual == 0) {
					break;
				}
				Process(buffer, 0, actual);
				count -= actual;
			}

		}
	}
}
