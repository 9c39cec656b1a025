/*
 * Checks that HexConverter writes lowercase hex pairs, reads either case back to the same bytes,
 * and throws FormatException for odd-length or non-hex text.
 */
using System;
using Xunit;

namespace RalviRio.OutlookAddin3.Tests
{
	public class HexConverterTests
	{
		[Fact]
		public void RoundTripsBytesAndRejectsOddOrNonHexText()
		{
			var bytes = new byte[] { 0x1f, 0xa2, 0x33, 0x00 };
			Assert.Equal("1fa23300", HexConverter.ToString(bytes));
			Assert.Equal(bytes, HexConverter.FromString("1FA23300"));
			Assert.Throws<FormatException>(() => HexConverter.FromString("abc"));
			Assert.Throws<FormatException>(() => HexConverter.FromString("zz"));
		}
	}
}
