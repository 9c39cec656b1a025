/*
 * Keeps one shared zero-length byte array that callers can reuse.
 */
namespace Rebex.Net.Tls13
{
	internal class Tls13CommonConstants
	{
		public static readonly byte[] EMPTY_ARRAY = new byte[0];
	}
}
