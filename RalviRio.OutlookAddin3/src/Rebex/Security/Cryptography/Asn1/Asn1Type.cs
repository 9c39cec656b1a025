using System;

namespace Rebex.Security.Cryptography.Asn1
{
	/// <summary>
	/// ASN.1/DER type constants.
	/// </summary>
	/// <exclude />
	internal enum Asn1Type
	{
		// helper constants (not part of ASN.1)
		AnyString = -4,
		/// <summary>
		/// Negative helper values lie outside the ASN.1 tag space, so they never collide with
		/// universal tags.
		/// </summary>
		AnyTime = -3,
		Unknown = -2,
		Tagged = -1,

		// universal types as defined by ASN.1 standard
		Boolean = 1,
		/// <summary>
		/// Positive values are universal tag numbers, e.g. Sequence is 16.
		/// </summary>
		Integer = 2,
		BitString = 3,
		OctetString = 4,
		Null = 5,
		Oid = 6,
		Enumerated = 10,
		Utf8String = 12,
		Sequence = 16,
		Set = 17,
		PrintableString = 19,
		T61String = 20,
		IA5String = 22,
		UtcTime = 23,
		GeneralizedTime = 24,
		GraphicString = 25,
		VisibleString = 26,
		GeneralString = 27,
		UniversalString = 28,
		BmpString = 30
    }
}
