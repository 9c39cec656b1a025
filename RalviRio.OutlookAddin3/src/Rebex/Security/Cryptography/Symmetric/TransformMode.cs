/*
 * Invalid is zero, so a default-initialized mode is Invalid rather than Encrypt or Decrypt.
 */
namespace Rebex.Security.Cryptography.Symmetric
{
	internal enum TransformMode
	{
		Invalid,
		Encrypt,
		Decrypt,
	}
}
