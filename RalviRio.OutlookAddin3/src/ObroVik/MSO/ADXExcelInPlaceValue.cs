/*
 * Wraps an Excel value stored in native memory at a fixed pointer, so that it can be read and
 * changed where it lives. The constructor records the pointer and its type tag, reads the row and
 * column counts when the tag marks an array, and builds one marshaler over the same pointer.
 * GetValue converts the native data into a managed object through that marshaler. SetValue first
 * checks the incoming value against the stored type and shape, and only then hands it to the
 * marshaler to write back.
 */
using System;
using System.Runtime.InteropServices;
using ObroVik.MSO;

namespace ObroVik.MSO
{
    /// <summary>
    /// The ADXExcelInPlaceValue class supports Excel XL4 XLL interface, 
    /// represents an Excel value with support for accessing and changing 
    /// the value. 
    /// </summary>
    [ComVisible(false)]
    public class ADXExcelInPlaceValue
    {
        private ADXExcelObjectMarshaler marshaler;
        private System.IntPtr pNativeData = System.IntPtr.Zero;
        /// <summary>
        /// These bound the shape SetValue accepts. They are filled only for xlTypeArray; for every
        /// other type both stay 0.
        /// </summary>
        private int rowsCount, columnsCount;
        private ADXExcelType type = ADXExcelType.xlTypeMissing;

        internal unsafe ADXExcelInPlaceValue(System.IntPtr pNativeData,
            ADXExcelType type)
        {
            this.type = type;
            this.pNativeData = pNativeData;
            if (this.type == ADXExcelType.xlTypeArray)
            {
                // The dimensions are read from the native multi-value layout, so for xlTypeArray
                // the pointer must address that layout.
                this.rowsCount = XLtypeMulti.get_RowsCount(
                    (XLtypeMulti*)this.pNativeData);
                this.columnsCount = XLtypeMulti.get_ColumnsCount(
                    (XLtypeMulti*)this.pNativeData);
            }
            this.marshaler = new ADXExcelObjectMarshaler(this.pNativeData);
        }

        /// <summary>
        /// The GetValue method gets the value stored in the cell.
        /// </summary>
        /// <returns>An object that represents the value 
        /// from the object.</returns>
        public object GetValue()
        {
            // The native data is read through the marshaler on each call; this object keeps no
            // cached copy of the value.
            return marshaler.MarshalNativeToManaged(this.pNativeData);
        }

        /// <summary>
        /// Assigns the specified value to the cell.
        /// </summary>
        /// <param name="value">The value that needs to be set.</param>
        /// <returns>True, if the passed value has been successfully set to 
        /// the cell; otherwise, false.</returns>
        public bool SetValue(object value)
        {
            // Null is rejected up front with ArgumentOutOfRangeException, before the type switch
            // runs.
            if (value == null)
            {
                throw new System.ArgumentOutOfRangeException("value", 
                    "Value is out of range. It can't be 'null'.");
            }
            switch (this.type)
            {
                case ADXExcelType.xlTypeFlow:
                case ADXExcelType.xlTypeArray:
                    if (!value.GetType().IsArray)
                    {
                        throw new System.ArgumentOutOfRangeException("value", 
                            "Type is out of range. The Array type is expected.");
                    }
                    System.Array array = (System.Array)value;
                    // A one-dimensional array is checked against the column count only. With 3
                    // rows and 2 columns, any array of length 2 passes and an array of length 3
                    // throws.
                    if (array.Rank == 1)
                    {
                        if (array.Length != this.columnsCount)
                        {
                            throw new System.ArgumentOutOfRangeException("value", 
                                "Length is out of range. It must be equal to" +
                                " the lenght of the original array.");
                        }
                    }
                    else if (array.Rank == 2)
                    {
                        // A two-dimensional array must match both bounds exactly. With 3 rows and
                        // 2 columns, a [3,2] array passes, while a [2,3] array throws.
                        if (array.GetLength(0) != this.rowsCount || 
                            array.GetLength(1) != this.columnsCount)
                        {
                            throw new System.ArgumentOutOfRangeException("value", 
                                "Bounds are out of range. They must be equal to" +
                                " the bounds of the original array.");
                        }
                    }
                    this.marshaler.MarshalManagedToNative(value);
                    return true;
                case ADXExcelType.xlTypeNumber:
                case ADXExcelType.xlTypeBoolean:
                case ADXExcelType.xlTypeError:
                case ADXExcelType.xlTypeMissing:
                case ADXExcelType.xlTypeShort:
                    // IsPrimitive admits bool, char and the built-in integer and floating-point
                    // types. It does not admit decimal or string, so a value such as 3.5m throws
                    // here.
                    if (!value.GetType().IsPrimitive)
                    {
                        throw new System.ArgumentOutOfRangeException("value", 
                            "Type is out of range. The numeric type is expected.");
                    }
                    this.marshaler.MarshalManagedToNative(value);
                    return true;
                case ADXExcelType.xlTypeReference:
                case ADXExcelType.xlTypeSReference:
                    // The value must be an ADXExcelRef, including a subclass. A plain string
                    // address is refused.
                    if (!(value is ADXExcelRef))
                    {
                        throw new System.ArgumentOutOfRangeException("value",
                            "Type is out of range. The 'ADXExcelRef' type is expected.");
                    }
                    this.marshaler.MarshalManagedToNative(value);
                    return true;
                case ADXExcelType.xlTypeString:
                    if (!(value is string))
                    {
                        throw new System.ArgumentOutOfRangeException("value", 
                            "Type is out of range. The 'String' type is expected.");
                    }
                    this.marshaler.MarshalManagedToNative(value);
                    return true;
            }
            // This is reached only for a type tag that none of the cases list, and nothing is
            // written then.
            return false;
        }      
    }
}
