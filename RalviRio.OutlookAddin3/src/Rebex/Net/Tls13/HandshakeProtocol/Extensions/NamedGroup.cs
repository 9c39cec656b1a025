namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    /// <summary>
    /// Diffie-Hellman group (EC)(DHE) parameters for ephemeral key exchange.
    /// </summary>
    /// <see cref="https://tools.ietf.org/html/rfc8446#section-4.2.7" />
    internal enum NamedGroup : ushort
    {
        /// <summary>
        /// Zero is not a group; it marks a value that was missing or not parsed.
        /// </summary>
        Invalid = 0,

        /* Elliptic Curve Groups (ECDHE) */
        /// <summary>
        /// Using the P-256 elliptic curve defined in [DSS]
        /// </summary>
        /// <see cref="https://csrc.nist.gov/csrc/media/publications/fips/186/3/archive/2009-06-25/documents/fips_186-3.pdf" />
        /// <see cref="https://tools.ietf.org/html/rfc5480" />
        secp256r1 = 23,

        /// <summary>
        /// Using the P-384 elliptic curve defined in [DSS]
        /// </summary>
        /// <see cref="https://csrc.nist.gov/csrc/media/publications/fips/186/3/archive/2009-06-25/documents/fips_186-3.pdf" />
        /// <see cref="https://tools.ietf.org/html/rfc5480" />
        secp384r1 = 24,

        /// <summary>
        /// Using the P-521 elliptic curve defined in [DSS]
        /// </summary>
        /// <see cref="https://csrc.nist.gov/csrc/media/publications/fips/186/3/archive/2009-06-25/documents/fips_186-3.pdf" />
        /// <see cref="https://tools.ietf.org/html/rfc5480" />
        secp521r1 = 25,

        /* Edwards Curve Groups (ECDHE) */

        /// <summary>
        /// Using the X25519 function defined in [RFC7748]
        /// </summary>
        /// <see cref="https://tools.ietf.org/html/rfc7748#section-5" />
        x25519 = 29,

        /// <summary>
        /// Using the X448 function defined in [RFC7748]
        /// </summary>
        /// <see cref="https://tools.ietf.org/html/rfc7748#section-5" />
        x448 = 30,

        /* Finite Field Diffie-Hellman (DHE) */
        /// <summary>
        /// Using the 2048-bit FFDHE group defined in Appendix A.1 of [RFC7919]
        /// </summary>
        ffdhe2048 = 256,
        /// <summary>
        /// Using the 3072-bit FFDHE group defined in Appendix A.2 of [RFC7919]
        /// </summary>
        ffdhe3072 = 257,

        /// <summary>
        /// Using the 4096-bit FFDHE group defined in Appendix A.3 of [RFC7919]
        /// </summary>
        ffdhe4096 = 258,

        /// <summary>
        /// Using the 6144-bit FFDHE group defined in Appendix A.4 of [RFC7919]
        /// </summary>
        ffdhe6144 = 259,

        /// <summary>
        /// Using the 8192-bit FFDHE group defined in Appendix A.5 of [RFC7919]
        /// </summary>
        ffdhe8192 = 260
    }
}
