/*
 * Gives the MD5 compression step to the MessageDigestAlgorithm base class. Update reads one block
 * of input into 32-bit words in the _x array. It mixes them into local copies of the chaining
 * fields _a, _b, _c and _d through 64 steps, in four rounds of 16, then adds the result back into
 * those fields. The four Round helpers differ only in their bitwise function. Each step changes
 * which local takes the a, b, c and d roles.
 */
namespace Rebex.Security.Cryptography
{
    internal class MD5Core : MessageDigestAlgorithm
    {
        protected override void Update(byte[] buffer, int offset)
        {
            // Works on local copies so the chaining fields keep their values from before this
            // block until the final adds.
            uint A = this._a;
            uint B = this._b;
            uint C = this._c;
            uint D = this._d;

            // Reads _x.Length words of four bytes each, starting at offset; X[0] to X[15] below
            // need 64 bytes of buffer from offset.
            for (int i = 0; i < this._x.Length; i++)
            {
                this._x[i] = ConvertToUInt32(buffer, offset);
                offset += sizeof(uint);
            }

            uint[] X = this._x;
            // Round 1 takes the words in order 0 to 15 with rotations 7, 12, 17 and 22. The
            // updated local cycles A, D, C, B, so each local is rewritten four times per round.
            A = Round1(A, B, C, D, X[0], 7, 3614090360);
            D = Round1(D, A, B, C, X[1], 12, 3905402710);
            C = Round1(C, D, A, B, X[2], 17, 606105819);
            B = Round1(B, C, D, A, X[3], 22, 3250441966);
            A = Round1(A, B, C, D, X[4], 7, 4118548399);
            D = Round1(D, A, B, C, X[5], 12, 1200080426);
            C = Round1(C, D, A, B, X[6], 17, 2821735955);
            B = Round1(B, C, D, A, X[7], 22, 4249261313);
            A = Round1(A, B, C, D, X[8], 7, 1770035416);
            D = Round1(D, A, B, C, X[9], 12, 2336552879);
            C = Round1(C, D, A, B, X[10], 17, 4294925233);
            B = Round1(B, C, D, A, X[11], 22, 2304563134);
            A = Round1(A, B, C, D, X[12], 7, 1804603682);
            D = Round1(D, A, B, C, X[13], 12, 4254626195);
            C = Round1(C, D, A, B, X[14], 17, 2792965006);
            B = Round1(B, C, D, A, X[15], 22, 1236535329);
            // Round 2 uses word (1 + 5i) mod 16 for step i; for example, step 3 gives 16 mod 16 =
            // 0, so it uses X[0]. Rotations are 5, 9, 14 and 20.
            A = Round2(A, B, C, D, X[1], 5, 4129170786);
            D = Round2(D, A, B, C, X[6], 9, 3225465664);
            C = Round2(C, D, A, B, X[11], 14, 643717713);
            B = Round2(B, C, D, A, X[0], 20, 3921069994);
            A = Round2(A, B, C, D, X[5], 5, 3593408605);
            D = Round2(D, A, B, C, X[10], 9, 38016083);
            C = Round2(C, D, A, B, X[15], 14, 3634488961);
            B = Round2(B, C, D, A, X[4], 20, 3889429448);
            A = Round2(A, B, C, D, X[9], 5, 568446438);
            D = Round2(D, A, B, C, X[14], 9, 3275163606);
            C = Round2(C, D, A, B, X[3], 14, 4107603335);
            B = Round2(B, C, D, A, X[8], 20, 1163531501);
            A = Round2(A, B, C, D, X[13], 5, 2850285829);
            D = Round2(D, A, B, C, X[2], 9, 4243563512);
            C = Round2(C, D, A, B, X[7], 14, 1735328473);
            B = Round2(B, C, D, A, X[12], 20, 2368359562);
            // Round 3 uses word (5 + 3i) mod 16, giving 5, 8, 11, 14, 1 and so on; rotations are
            // 4, 11, 16 and 23.
            A = Round3(A, B, C, D, X[5], 4, 4294588738);
            D = Round3(D, A, B, C, X[8], 11, 2272392833);
            C = Round3(C, D, A, B, X[11], 16, 1839030562);
            B = Round3(B, C, D, A, X[14], 23, 4259657740);
            A = Round3(A, B, C, D, X[1], 4, 2763975236);
            D = Round3(D, A, B, C, X[4], 11, 1272893353);
            C = Round3(C, D, A, B, X[7], 16, 4139469664);
            B = Round3(B, C, D, A, X[10], 23, 3200236656);
            A = Round3(A, B, C, D, X[13], 4, 681279174);
            D = Round3(D, A, B, C, X[0], 11, 3936430074);
            C = Round3(C, D, A, B, X[3], 16, 3572445317);
            B = Round3(B, C, D, A, X[6], 23, 76029189);
            A = Round3(A, B, C, D, X[9], 4, 3654602809);
            D = Round3(D, A, B, C, X[12], 11, 3873151461);
            C = Round3(C, D, A, B, X[15], 16, 530742520);
            B = Round3(B, C, D, A, X[2], 23, 3299628645);
            // Round 4 uses word 7i mod 16, giving 0, 7, 14, 5 and so on; rotations are 6, 10, 15
            // and 21.
            A = Round4(A, B, C, D, X[0], 6, 4096336452);
            D = Round4(D, A, B, C, X[7], 10, 1126891415);
            C = Round4(C, D, A, B, X[14], 15, 2878612391);
            B = Round4(B, C, D, A, X[5], 21, 4237533241);
            A = Round4(A, B, C, D, X[12], 6, 1700485571);
            D = Round4(D, A, B, C, X[3], 10, 2399980690);
            C = Round4(C, D, A, B, X[10], 15, 4293915773);
            B = Round4(B, C, D, A, X[1], 21, 2240044497);
            A = Round4(A, B, C, D, X[8], 6, 1873313359);
            D = Round4(D, A, B, C, X[15], 10, 4264355552);
            C = Round4(C, D, A, B, X[6], 15, 2734768916);
            B = Round4(B, C, D, A, X[13], 21, 1309151649);
            A = Round4(A, B, C, D, X[4], 6, 4149444226);
            D = Round4(D, A, B, C, X[11], 10, 3174756917);
            C = Round4(C, D, A, B, X[2], 15, 718787259);
            B = Round4(B, C, D, A, X[9], 21, 3951481745);

            // Adding the block's result to the previous state wraps modulo 2^32, and the next
            // block starts from this chained state.
            this._a += A;
            this._b += B;
            this._c += C;
            this._d += D;
        }

        /// <summary>
        /// Each helper returns b + rotl(a + f(b, c, d) + Xk + Ti, s) using wrapping uint
        /// arithmetic. Here f takes each bit from c where b is 1 and from d where b is 0.
        /// </summary>
        private static uint Round1(uint a, uint b, uint c, uint d, uint Xk, int s, uint Ti)
        {
            return b + CyclicLeftShift(a + ((b & c) | ((~b) & d)) + Xk + Ti, s);
        }

        private static uint Round2(uint a, uint b, uint c, uint d, uint Xk, int s, uint Ti)
        {
            // f takes each bit from b where d is 1 and from c where d is 0.
            return b + CyclicLeftShift(a + ((b & d) | (c & (~d))) + Xk + Ti, s);
        }

        private static uint Round3(uint a, uint b, uint c, uint d, uint Xk, int s, uint Ti)
        {
            // f is the bitwise parity of b, c and d.
            return b + CyclicLeftShift(a + (b ^ c ^ d) + Xk + Ti, s);
        }

        private static uint Round4(uint a, uint b, uint c, uint d, uint Xk, int s, uint Ti)
        {
            // f is c XOR (b OR NOT d).
            return b + CyclicLeftShift(a + (c ^ (b | (~d))) + Xk + Ti, s);
        }
    }
}
