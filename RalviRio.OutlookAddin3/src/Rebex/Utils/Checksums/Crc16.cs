/*
 * Computes a 16-bit CRC with polynomial 0x1021, most significant bit first. It starts from zero,
 * applies no final XOR and uses a 256-entry table built once per process.
 */
using System;

namespace Rebex.Utils.Checksums {
	/// <summary>
	/// Computes CRC-16 checksum (usefull for XModem implementation).
	/// </summary>
	/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc16"]/summary/*' />
	internal class Crc16 {

		static ushort[] _lookup;

		ushort _checksum;

		static Crc16() {
			_lookup = new ushort[256];

			for (int i = 0; i < 256; i++) {
				int crc = 0;
				// Byte i sits in the top of c, and each of the eight steps tests the high bit of
				// crc XOR c. For i=1, c reaches 0x8000 only on the last step, so the table stores
				// 0x1021.
				int c = i << 8;

				for (int j = 0; j < 8; j++) {
					if (((crc ^ c) & 0x8000) != 0) {
						crc = crc << 1;
						c = c << 1;
						crc ^= 0x1021;
					}
					else {
						crc = crc << 1;
						c = c << 1;
					}
				}

				_lookup[i] = (ushort)crc;
			}
		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc16"]/constructor/*' />
		public Crc16() {
			this.Reset();
		}


		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc16"]/Checksum/*' />
		public ushort Checksum {
			get { return _checksum; }
			set { _checksum = value; }
		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc16"]/Reset[@name="Reset"]/*' />
		public void Reset() {
			_checksum = 0;
		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc16"]/Process[@name="Process(byte)"]/*' />
		public void Process(byte data) {
			// The checksum's high byte XOR the input gives an index from 0 to 255, and shifting
			// left by 8 then casting drops the old high byte. From 0 with input 1, the result is
			// 0x1021.
			_checksum = (ushort)((_checksum << 8) ^ _lookup[((_checksum >> 8) ^ data)]);
		}

		/// <include file='doc/DocIncludes.xml' path='docs/class[@name="Crc16"]/Process[@name="Process(Byte[],Int32,Int32)"]/*' />
		public void Process(byte[] data, int offset, int count) {
			for (int i = 0; i < count; i++) {
				// offset is a local copy, so the caller's value stays the same, and a count of
				// zero or less leaves the checksum unchanged.
				_checksum = (ushort)((_checksum << 8) ^ _lookup[((_checksum >> 8) ^ data[offset++])]);
			}
		}

	}
}
