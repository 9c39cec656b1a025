/*
 * XORs two equal-length byte views into a target view through ByteArrayHelper.Xor and returns the
 * target view.
 */
using System;
using System.Runtime.CompilerServices;

namespace Rebex.Utils
{
    internal class ByteArrayViewUtils
    {
        public static ArrayView<byte> Xor(ArrayView<byte> firstView,
            ArrayView<byte> secondView, ArrayView<byte> targetView)
        {
            if (firstView.IsEmpty && secondView.IsEmpty && targetView.IsEmpty)
                return targetView;

            // All three lengths must match, so counts of 4, 4 and 3 throw. The XOR covers
            // firstView.Count bytes, starting at offset 0.
            if (firstView.Count != secondView.Count || firstView.Count != targetView.Count)
                throw new ArgumentException("All views should have same length.");

            ByteArrayHelper.Xor(
                firstView.AsArray(), 0, 
                secondView.AsArray(), 0, 
                targetView.AsArray(), 0, firstView.Count);

            return targetView;
        }
    }
}
