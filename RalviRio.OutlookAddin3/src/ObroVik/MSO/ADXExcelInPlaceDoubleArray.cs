using System;
using System.Runtime.InteropServices;
using ObroVik.MSO;

namespace ObroVik.MSO
{
    /// <summary>
    /// The ADXExcelInPlaceDoubleArray class supports Excel XL4 XLL interface, 
    /// represents the array of double values with support for accessing and 
    /// changing values. 
    /// </summary>
    [ComVisible(false)]
    public class ADXExcelInPlaceDoubleArray
    {
        private System.IntPtr pNativeData = System.IntPtr.Zero;
        private int rowsCount, columnsCount;
        private ADXExcelDoubleArrayMarshaler marshaler;

        internal unsafe ADXExcelInPlaceDoubleArray(System.IntPtr pNativeData)
        {
            this.pNativeData = pNativeData;
            this.rowsCount = XLFP.get_RowsCount((XLFP*)this.pNativeData);
            this.columnsCount = XLFP.get_ColumnsCount((XLFP*)this.pNativeData);
            // A single-row array is exposed as rank 1; more than one row makes it rank 2. So a 1xN
            // block reads back as a flat array of length N.
            if (this.rowsCount > 1)
            {
                marshaler = new ADXExcelDoubleArrayMarshaler(
                    2, pNativeData);
            }
            else
            {
                marshaler = new ADXExcelDoubleArrayMarshaler(
                    1, pNativeData);
            }
        }

        /// <summary>
        /// The GetValue method gets the value stored in the array.
        /// </summary>
        /// <returns>An object that represents the value that was obtained 
        /// from the object.</returns>
        public System.Array GetValue()
        {
            return (System.Array)marshaler.MarshalNativeToManaged(this.pNativeData);
        }

        /// <summary>
        /// Assigns the specified value to the array.
        /// </summary>
        /// <param name="value">The value that needs to be set.</param>
        /// <returns>True, if the passed value has been successfully
        /// set to the array; otherwise, false.</returns>
        public bool SetValue(System.Array value)
        {
            // A rank-1 value is checked only against the column count, which suits single-row
            // arrays. Its length has to equal columnsCount exactly.
            if (value.Rank == 1)
            {
                if (value.Length != this.columnsCount)
                {
                    throw new System.ArgumentOutOfRangeException("value", 
                        "Length is out of range. It must be equal to the lenght " +
                        "of the original array.");
                }
                this.marshaler.MarshalManagedToNative(value);
                return true;
            }
            else if (value.Rank == 2)
            {
                if(value.GetLength(0)!=this.rowsCount || 
                    value.GetLength(1)!=this.columnsCount)
                {
                    throw new System.ArgumentOutOfRangeException("value", 
                        "Bounds are out of range. They must be equal to the " +
                        "bounds of the original array.");
                }
                this.marshaler.MarshalManagedToNative(value);
                return true;
            }
            // Ranks above 2 are rejected by returning false rather than throwing.
            return false;
        }
    }
}
