/*
 * Decompresses input that may be a zlib stream or raw DEFLATE data, deciding from the first two
 * input bytes. If IsZlib rejects them, or IsSupported rejects the first byte, the matching
 * callback fires and header and footer checks are turned off before the data is passed to
 * SetInputInternal.
 */
using System;

namespace Rebex.IO.Compression
{
	/// <summary>
	/// Implements ZLIB/DEFLATE autodetection.
	/// </summary>
	internal class ZlibAutodetectDecompressor : ZlibDecompressor, IDecompressor, ICompressor
	{
		public ZlibAutodetectDecompressor(Action onDeflateFallback, Action onCompressionMethodFallback)
		{
			_deflateFallback = onDeflateFallback;
			_cmFallback = onCompressionMethodFallback;
		}

		public void SetInput(byte[] input, int offset, int count, BlockFlag flag)
		{
			CheckSetInputArgs(input, offset, count, flag);

			if (count == 0)
			{
				return;
			}

			if (IsInitialState)
			{
				// A byte held back from an earlier one-byte call is placed before this input, so
				// the header test always sees two bytes.
				if (_cache != null)
				{
					var tmp = new byte[count + 1];
					tmp[0] = _cache.Value;
					_cache = null;
					Buffer.BlockCopy(input, offset, tmp, 1, count);
					input = tmp;
					offset = 0;
					count++;
				}
				else if (count < 2)
				{
					// A first call with a single byte is only stored, and nothing is decompressed
					// until a second byte arrives.
					_cache = input[offset];
					return;
				}

				if (!IsZlib(input[offset], input[offset + 1]))
				{
					_deflateFallback?.Invoke();
					CheckHeader = false;
					CheckFooter = false;
				}
				else if (!IsSupported(input[offset]))
				{
					_cmFallback?.Invoke();
					CheckHeader = false;
					CheckFooter = false;
				}
			}

			SetInputInternal(input, offset, count, flag);
		}

		private byte? _cache;
		private readonly Action _deflateFallback;
		private readonly Action _cmFallback;
	}
}
