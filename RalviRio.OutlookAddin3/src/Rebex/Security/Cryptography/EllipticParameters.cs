/*
 * Holds a curve name with coordinates X and Y and private value D.
 */
namespace Rebex.Security.Cryptography
{
	internal struct EllipticParameters
	{
		public string Curve;
		public byte[] X;
		public byte[] Y;
		public byte[] D;
	}
}
