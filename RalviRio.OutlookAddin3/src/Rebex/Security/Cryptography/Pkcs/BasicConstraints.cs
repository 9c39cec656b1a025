/*
 * Decodes a SEQUENCE holding an optional CA flag and path length limit, and exposes them with
 * defaults for absent values. Begin checks the outer type, then CreateNode hands out a node for
 * each child by position. Those nodes are kept in fields, which the properties read later, and
 * Save writes the same two fields back as a sequence.
 */
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
    internal class BasicConstraints : IAsn1Node
    {
        private BooleanNode _ca;
        private IntegerNode _pathLengthConstraint;

        public bool CA
        {
            get
            {
                // A sequence without the flag reads as a non-CA.
                if (this._ca == null)
                    return false;

                return this._ca.ToBoolean();
            }
        }

        public int PathLengthConstraint
        {
            get
            {
                // With no decoded limit the maximum int is returned, so comparing any path length
                // against it never exceeds the limit.
                if (this._pathLengthConstraint == null)
                    return int.MaxValue;

                return this._pathLengthConstraint.ToInt32();
            }
        }

        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
        {
            Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
        }

        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            switch (position)
            {
                case 0: 
                    this._ca = new BooleanNode();
                    return this._ca;
                case 1: 
                    this._pathLengthConstraint = new IntegerNode();
                    return this._pathLengthConstraint;
            }

            return null;
        }

        void IAsn1Node.Finish()
        { }

        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
        { }

        void IAsn1Node.Save(Asn1Encoder output)
        {
            output.WriteSequence(this._ca, this._pathLengthConstraint);
        }
    }
}
