/*
 * Holds a point's X and Y coordinate bytes as two byte views, with IsValid separating instances
 * built by the constructor from default values, and equality and hashing over all three.
 */
using System;

using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    /// <summary>
    /// Represents a point in the legacy uncompressed form by its X and Y coordinates.
    /// </summary>
    internal struct UncompressedPointRepresentation : IEquatable<UncompressedPointRepresentation>
    {
        /// <summary>
        /// Both coordinates must be non-empty; only this constructor sets IsValid, so
        /// default(UncompressedPointRepresentation) reports false.
        /// </summary>
        public UncompressedPointRepresentation(ArrayView<byte> x, ArrayView<byte> y) : this()
        {
            if (x.IsEmpty)
            {
                throw new ArgumentNullException(nameof(x));
            }
            if (y.IsEmpty)
            {
                throw new ArgumentNullException(nameof(y));
            }

            X = x;
            Y = y;
            IsValid = true;
        }

        public bool IsValid { get; private set; }

        /// <summary>
        /// A fixed value returned for every instance, whatever X and Y hold.
        /// </summary>
        public byte DefaultLegacyForm => 0x04;

        public ArrayView<byte> X { get; private set; }
        public ArrayView<byte> Y { get; private set; }

        #region Equals, GetHashCode

        /// <summary>
        /// Equality and the hash both combine IsValid, X and Y, so two default instances compare
        /// equal; the hash uses the 397 multiply-and-xor pattern and wraps on overflow.
        /// </summary>
        public bool Equals(UncompressedPointRepresentation other)
        {
            return IsValid == other.IsValid &&
                X.Equals(other.X) &&
                Y.Equals(other.Y);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            return obj is UncompressedPointRepresentation && Equals((UncompressedPointRepresentation)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = IsValid.GetHashCode();
                result = (result * 397) ^ X.GetHashCode();
                result = (result * 397) ^ Y.GetHashCode();
                return result;
            }
        }
        #endregion
    }
}
