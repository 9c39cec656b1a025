/*
 * Two MAC kinds; Record is zero, so it is the default value.
 */
namespace Rebex.Security.Cryptography
{
	internal enum Ssl3MacType
	{
		Record = 0,
		Handshake = 1
	}
}
