/*
 * Three store kinds, with Unspecified at zero so a default-initialized value means unspecified.
 */
namespace Rebex.Security.Cryptography.Asymmetric
{
	internal enum CngStoreType
	{
		Unspecified = 0,
		User = 1,
		Machine = 2
	}
}
