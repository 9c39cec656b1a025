/*
 * Extracts the payload from an embedded object blob by finding, at the earliest offset, either the
 * compound-file identifier or the TNEF header. A compound file is opened from that offset and its
 * CONTENTS stream is copied into a new buffer. TNEF data is returned as a view from the header
 * onward, with isTnef set. Returned streams are read-only, and null means neither header was
 * found.
 */
using System.IO;
using Rebex.IO;

namespace Rebex.OutlookMessages
{
	internal class OleReader
	{
		public static MemoryStream GetContent(byte[] data, out bool isTnef)
		{
			isTnef = false;
			int position;
			int headerIndex;
			position = FindHeader(data, out headerIndex, CompoundFileIdentifier, TnefHeader);
			if (headerIndex < 0)
				return null;

			switch (headerIndex)
			{
				case 0:
					// The stream is neither writable nor publicly visible, and it is positioned at
					// the identifier's offset before the compound-file reader receives it.
					Stream stream = new MemoryStream(data, 0, data.Length, false, false);
					stream.Position = position;
					using (CompoundFileReader reader = new CompoundFileReader(stream, false))
					{
						// read content stream
						if (reader.GetItem("CONTENTS") == null)
							throw new CompoundFileException("Compound file doesn't contain the 'CONTENTS' stream.");

						stream = reader.GetItem("CONTENTS").Open();

						position = 0;
						byte[] blob = new byte[stream.Length];
						// Read may return fewer bytes than asked, so the loop repeats until the
						// buffer is full and treats a zero-byte read as truncation.
						while (position < blob.Length)
						{
							int read = stream.Read(blob, position, blob.Length - position);
							if (read <= 0)
								throw new CompoundFileException("The 'CONTENTS' stream is shorter than its stated length.");
							position += read;
						}

						return new MemoryStream(blob, 0, blob.Length, false, false);
					}
				case 1:
					isTnef = true;
					return new MemoryStream(data, position, data.Length - position, false, false);
				default:
					return null;
			}
		}

		private static int FindHeader(byte[] data, out int headerIndex, params byte[][] headers)
		{
			// Offsets are scanned in order, and at each offset the headers are tried in the given
			// order. The earliest match wins, the first header wins a tie, and a header longer
			// than the remaining bytes is skipped.
			for (int i = 0; i < data.Length; i++)
			{
				for (int j = 0; j < headers.Length; j++)
				{
					byte[] header = headers[j];
					if (data.Length - i < header.Length)
						continue;

					bool match = true;
					for (int k = 0; k < header.Length; k++)
					{
						if (header[k] != data[i + k])
						{
							match = false;
							break;
						}
					}

					if (match)
					{
						headerIndex = j;
						return i;
					}
				}
			}

			headerIndex = -1;
			return -1;
		}

		static readonly byte[] CompoundFileIdentifier = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
		static readonly byte[] TnefHeader = new byte[] { 0x78, 0x9F, 0x3E, 0x22 };
	}
}
