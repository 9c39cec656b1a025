/*
 * Reads and writes the fields of Excel C API value records, as laid out in xlcall.h, through raw
 * pointers. Each struct is an empty sequential-layout type used only as a pointer type. Its static
 * methods compute byte offsets by hand and read or write the field at that address. Field widths
 * are chosen on each call from ADXXLLModule._Version, with 16-bit fields below 12.0 and 32-bit
 * fields otherwise, and from the process pointer size via Marshal.SizeOf(IntPtr). Every
 * combine_Type overload hands the same address on to XLOPER.combine_Type, so setting a value and
 * setting its type tag are separate steps.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    //From xlcall.h

    #region XLtypeNum

    [StructLayout(LayoutKind.Sequential)]
    internal struct XLtypeNum
    {
        /// <summary>
        /// No version check is made, so the same 8-byte read is used whatever _Version holds.
        /// </summary>
        public static unsafe double get_Value(XLtypeNum* pNative)
        {
            // The number occupies the first 8 bytes of the value record.
            return *(double*)pNative;
        }

        /// <summary>
        /// Writes 8 bytes at the pointer and leaves the type tag alone; combine_Type is the
        /// separate step for that.
        /// </summary>
        public static unsafe void set_Value(XLtypeNum* pNative, double value)
        {
            *(double*)pNative = value;
        }

        /// <summary>
        /// Both overloads cast the pointer to IntPtr and pass it unchanged to XLOPER.combine_Type,
        /// which decides how the tag is placed relative to this value.
        /// </summary>
        public static unsafe void combine_Type(XLtypeNum* pNative, ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type );
        }
        
        /// <summary>
        /// Same as the enum overload, but it takes the type code as a raw 16-bit number.
        /// </summary>
        public static unsafe void combine_Type(XLtypeNum* pNative, ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }

    #endregion

    #region XLtypeStr
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLtypeStr
    {
        /// <summary>
        /// Only the pointer is read, 4 bytes in a 32-bit process and 8 in a 64-bit one. No
        /// characters are copied, so the result is valid only as long as the buffer it points to.
        /// </summary>
        public static unsafe ushort* get_Value(XLtypeStr* pNative)
        {
            // The record holds a pointer to the 16-bit character buffer rather than the characters
            // themselves.
            return (ushort*) System.Runtime.InteropServices.Marshal.ReadIntPtr((System.IntPtr)pNative);
        }

        /// <summary>
        /// Stores the pointer itself and copies no characters, so the buffer passed in must outlive
        /// every use of this record.
        /// </summary>
        public static unsafe void set_Value(XLtypeStr* pNative, ushort* value)
        {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(
                (System.IntPtr)pNative, (System.IntPtr)value);
        }

        public static unsafe void combine_Type(XLtypeStr* pNative, ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }

        public static unsafe void combine_Type(XLtypeStr* pNative, ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }
    #endregion

    #region XLtypeBool
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLtypeBool
    {
        /// <summary>
        /// Values come back as stored and are not normalized to 0 or 1. For example, a stored
        /// 0xFFFF before version 12 is returned as 65535, not -1 or 1.
        /// </summary>
        public static unsafe int get_Value(XLtypeBool* pNative)
        {
            // Before version 12 the field is 16 bits wide, and from 12 on it is 32 bits. Reading
            // the wrong width picks up adjacent bytes.
            if (ADXXLLModule._Version < 12.0)
            {
                return (ushort)*(ushort*)pNative;
            }
            return (int)*(int*)pNative;
        }

        /// <summary>
        /// Before version 12 only the low 16 bits are kept, so a value of 65537 is stored as 1.
        /// </summary>
        public static unsafe void set_Value(XLtypeBool* pNative, int value)
        {
            if (ADXXLLModule._Version < 12.0)
            {
                *(ushort*)pNative = (ushort)value;
            }
            else
            {
                *(int*)pNative = value;
            }
        }

        public static unsafe void combine_Type(XLtypeBool* pNative, ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
        public static unsafe void combine_Type(XLtypeBool* pNative, ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }
    #endregion

    #region XLtypeErr
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLtypeErr
    {
        /// <summary>
        /// The raw code is cast to ADXExcelError without checking that it is a defined member, so
        /// unknown codes pass through as plain numbers.
        /// </summary>
        public static unsafe ADXExcelError get_Value(XLtypeErr* pNative)
        {
            if (ADXXLLModule._Version < 12.0)
            {
                // Error codes follow the same width switch as booleans: 16 bits before version 12,
                // 32 bits after.
                return (ADXExcelError)(ushort)*(ushort*)pNative;
            }
            return (ADXExcelError)(uint)*(int*)pNative;
        }

        /// <summary>
        /// Before version 12 the enum value is cut to its low 16 bits, so codes above 65535 lose
        /// their high bits.
        /// </summary>
        public static unsafe void set_Value(XLtypeErr* pNative, ADXExcelError value)
        {
            if (ADXXLLModule._Version < 12.0)
            {
                *(ushort*)pNative = (ushort)value;
            }
            else
            {
                *(int*)pNative = (int)value;
            } 
        }

        public static unsafe void combine_Type(XLtypeErr* pNative, ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }

        public static unsafe void combine_Type(XLtypeErr* pNative, ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }
    #endregion

    #region XLtypeInt
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLtypeInt
    {
        /// <summary>
        /// Before version 12 only -32768 to 32767 can be represented. From version 12 on the full
        /// int range is read.
        /// </summary>
        public static unsafe int get_Value(XLtypeInt* pNative)
        {
            if (ADXXLLModule._Version < 12.0)
            {
                // The short is sign-extended, so negative integers keep their value when widened
                // to int.
                return (short)*(short*)pNative;
            }
            return (int)*(int*)pNative;
        }

        /// <summary>
        /// Before version 12 the int is cut to a short and wraps in the default unchecked context.
        /// For example, 40000 is stored as -25536.
        /// </summary>
        public static unsafe void set_Value(XLtypeInt* pNative, int value)
        {
            if (ADXXLLModule._Version < 12.0)
            {
                *(short*)pNative = (short)value;
            }
            else
            {
                *(int*)pNative = value;
            } 
        }

        public static unsafe void combine_Type(XLtypeInt* pNative, ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
        public static unsafe void combine_Type(XLtypeInt* pNative, ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }
    #endregion

    #region XlRectangle
    /// <summary>
    /// Rows and columns are stored as first and last indexes, and both ends are inclusive.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct XlRectangle
    {
        /// <summary>
        /// Four 32-bit ints in sequence take 16 bytes with no padding. A single cell at row 5,
        /// column 3 has RowFirst = RowLast = 5 and ColumnFirst = ColumnLast = 3.
        /// </summary>
        public int RowFirst;
        public int RowLast;
        public int ColumnFirst;
        public int ColumnLast;

        /// <summary>
        /// Arguments are taken in field order and none are checked, so a first index above the last
        /// is stored as given.
        /// </summary>
        public XlRectangle(int rowFirst, int rowLast, int columnFirst, int columnLast)
        {
            RowFirst = rowFirst;
            RowLast = rowLast;
            ColumnFirst = columnFirst;
            ColumnLast = columnLast;
        }
    }
    #endregion

    #region XLtypeSRef
    /// <summary>
    /// This record offers only the type-tag step through combine_Type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLtypeSRef
    {
        public static unsafe void combine_Type(XLtypeSRef* pNative, 
            ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }

        public static unsafe void combine_Type(XLtypeSRef* pNative, 
            ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }
    #endregion

    #region XLtypeBigData
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLtypeBigData
    {
        /// <summary>
        /// The address is computed through ToInt64, so adding the offset cannot overflow a 32-bit
        /// int on 64-bit addresses.
        /// </summary>
        public static unsafe int get_Count(XLtypeBigData* pNative)
        {
            // The count sits immediately after the pointer-sized buffer field: at offset 8 in a
            // 64-bit process and offset 4 in a 32-bit one.
            return *(int*)((System.IntPtr)(((System.IntPtr)pNative).ToInt64() 
                + (int)Marshal.SizeOf(typeof(System.IntPtr))));
        }

        /// <summary>
        /// Writes only the count at the same offset that get_Count reads; the buffer pointer before
        /// it is left untouched.
        /// </summary>
        public static unsafe void set_Count(XLtypeBigData* pNative, int value)
        {
            *(int*)((System.IntPtr)(((System.IntPtr)pNative).ToInt64()
                + (int)Marshal.SizeOf(typeof(System.IntPtr)))) = value;
        }

        /// <summary>
        /// The buffer pointer is the pointer-sized field at offset 0, in front of the count.
        /// </summary>
        public static unsafe System.IntPtr get_Buffer(XLtypeBigData* pNative)
        {
            return System.Runtime.InteropServices.Marshal.ReadIntPtr(
                (System.IntPtr)pNative);
        }

        /// <summary>
        /// Stores the pointer only. The count is set separately through set_Count and is not
        /// updated here.
        /// </summary>
        public static unsafe void set_Buffer(XLtypeBigData* pNative, 
            System.IntPtr value)
        {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(
                (System.IntPtr)pNative, value);
        }

        public static unsafe void combine_Type(XLtypeBigData* pNative,
            ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
        public static unsafe void combine_Type(XLtypeBigData* pNative,
            ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }
    #endregion

    #region XLtypeRef
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLtypeRef
    {
        /// <summary>
        /// The result is a ulong in both cases. In a 32-bit process the uint is zero-extended, so
        /// 0xFFFFFFFF comes back as 4294967295, not as a negative number.
        /// </summary>
        public static unsafe ulong get_Sheet(XLtypeRef* pNative)
        {
            int sizeoflong = Marshal.SizeOf(typeof(System.IntPtr));
            System.IntPtr tmp = (System.IntPtr)pNative;
            // The sheet id follows the pointer-sized array field and has the same width as a
            // pointer. In a 32-bit process only the low 32 bits are stored.
            System.IntPtr refer = (System.IntPtr)(tmp.ToInt64() + sizeoflong);
            if (sizeoflong > 4)
            {
                return (ulong)*(long*)refer;
            }
            return *(uint*)refer;
        }

        /// <summary>
        /// In a 32-bit process the value is cut to its low 32 bits, so 0x100000002 would be stored
        /// as 2.
        /// </summary>
        public static unsafe void set_Sheet(XLtypeRef* pNative, ulong value)
        {
            int sizeoflong = Marshal.SizeOf(typeof(System.IntPtr));
            System.IntPtr tmp = (System.IntPtr)pNative;
            System.IntPtr refer = (System.IntPtr)(tmp.ToInt64() + sizeoflong);
            if (sizeoflong > 4)
            {
                *(long*)refer = (long)value;
            }
            else
            {
                *(uint*)refer = (uint)value;
            }
        }

        /// <summary>
        /// The array pointer is at offset 0, ahead of the sheet id.
        /// </summary>
        public static unsafe System.IntPtr get_Array(XLtypeRef* pNative)
        {
            return System.Runtime.InteropServices.Marshal.ReadIntPtr(
                (System.IntPtr)pNative);
        }

        /// <summary>
        /// Writes the pointer only; the sheet id after it is left as it was.
        /// </summary>
        public static unsafe void set_Array(XLtypeRef* pNative, 
            System.IntPtr value)
        {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(
                (System.IntPtr)pNative, value);
        }

        public static unsafe void combine_Type(
            XLtypeRef* pNative, ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }

        public static unsafe void combine_Type(XLtypeRef* pNative, ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }
    #endregion

    #region XLMRef
    //The XLM type only 
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLMRef
    {
        public static unsafe ushort get_Count(XLMRef* pNative)
        {
            // This 16-bit area count sets the limit enforced by ADXExcelRef.AddReference.
            return *(ushort*)pNative;
        }

        /// <summary>
        /// Only the number is written. The rectangle storage after it is neither allocated nor
        /// cleared, so the count must match what that memory holds.
        /// </summary>
        public static unsafe void set_Count(XLMRef* pNative, ushort value)
        {
            *(ushort*)pNative = value;
        }

        /// <summary>
        /// Returns an address inside the record itself, not a stored pointer. This differs from
        /// XLtypeBigData.get_Buffer, which reads a pointer out of the record.
        /// </summary>
        public static unsafe System.IntPtr get_Buffer(XLMRef* pNative)
        {
            if (ADXXLLModule._Version < 12.0)
            {
                // The rectangles start right after the count. The gap is 2 bytes before version 12
                // and 4 bytes after, so rectangle data is not 8-byte aligned.
                return (System.IntPtr)(((System.IntPtr)pNative).ToInt32() + 2);
            }

            return (System.IntPtr)(((System.IntPtr)pNative).ToInt64() + 4);
        }

        /// <summary>
        /// Forwards the address to XLOPER.combine_Type like the other records do.
        /// </summary>
        public static unsafe void combine_Type(XLtypeSRef* pNative, ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }

        public static unsafe void combine_Type(XLtypeSRef* pNative, ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }
    #endregion

    #region XLtypeMulti
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLtypeMulti
    {
        /// <summary>
        /// Before version 12 the 16-bit count is cast through ushort, so counts up to 65535 stay
        /// positive.
        /// </summary>
        public static unsafe int get_RowsCount(XLtypeMulti* pNative)
        {
            int sizeofintptr = Marshal.SizeOf(typeof(System.IntPtr));
            if (ADXXLLModule._Version < 12.0)
            {
                // The row count follows the pointer-sized array field and is 16 bits before
                // version 12. The column count is right after it, at +2 before version 12 and at
                // +4 after.
                return (ushort)Marshal.ReadInt16((System.IntPtr)(((System.IntPtr)pNative).ToInt32() + sizeofintptr));
            }
            return Marshal.ReadInt32((System.IntPtr)(((System.IntPtr)pNative).ToInt64() + sizeofintptr));
        }

        /// <summary>
        /// The column count offset is the pointer size plus the row count width. That gives 8 + 4 =
        /// 12 for a 64-bit process from version 12 on, and 4 + 2 = 6 for a 32-bit process before
        /// version 12.
        /// </summary>
        public static unsafe int get_ColumnsCount(XLtypeMulti* pNative)
        {
            int sizeofintptr = Marshal.SizeOf(typeof(System.IntPtr));
            if (ADXXLLModule._Version < 12.0)
            {
                return Marshal.ReadInt16((System.IntPtr)(((System.IntPtr)pNative).ToInt32() + sizeofintptr + 2));
            }
            return Marshal.ReadInt32((System.IntPtr)(((System.IntPtr)pNative).ToInt64() + sizeofintptr + 4));
        }

        /// <summary>
        /// Reads the element array pointer at offset 0. The elements it points to are not
        /// interpreted here.
        /// </summary>
        public static unsafe System.IntPtr get_array(XLtypeMulti* pNative)
        {
            return System.Runtime.InteropServices.Marshal.ReadIntPtr(
                (System.IntPtr)pNative);
        }

        /// <summary>
        /// Stores the pointer only, and the row and column counts after it are left unchanged.
        /// Callers must keep the counts matching the array.
        /// </summary>
        public static unsafe void set_array(XLtypeMulti* pNative, 
            System.IntPtr pArray)
        {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(
                (System.IntPtr)pNative, pArray);
        }

        public static unsafe void combine_Type(XLtypeMulti* pNative, 
            ADXExcelType type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }

        public static unsafe void combine_Type(XLtypeMulti* pNative,
            ushort type)
        {
            XLOPER.combine_Type((System.IntPtr)pNative, type);
        }
    }
    #endregion 

    #region XLFP
    //The XLOPERTYPE.xltypeFlow type only 
    [StructLayout(LayoutKind.Sequential)]
    internal struct XLFP
    {
        /// <summary>
        /// Unlike XLtypeMulti, this record has no leading pointer, and the row count starts at
        /// offset 0. Before version 12 the value is cast through ushort, so counts up to 65535 stay
        /// positive.
        /// </summary>
        public static unsafe int get_RowsCount(XLFP* pNative)
        {
            if (ADXXLLModule._Version < 12.0)
            {
                return (ushort)Marshal.ReadInt16((System.IntPtr)pNative);
            }

            return Marshal.ReadInt32((System.IntPtr)pNative);
        }

        /// <summary>
        /// The column count comes right after the row count: at offset 2 before version 12 and at
        /// offset 4 after.
        /// </summary>
        public static unsafe int get_ColumnsCount(XLFP* pNative)
        {
            int sizeofintptr = Marshal.SizeOf(typeof(System.IntPtr));
            if (ADXXLLModule._Version < 12.0)
            {
                return Marshal.ReadInt16((System.IntPtr)(((System.IntPtr)pNative).ToInt32() + 2));
            }
            return Marshal.ReadInt32((System.IntPtr)(((System.IntPtr)pNative).ToInt64() + 4));
        }

        /// <summary>
        /// Before version 12 the count is cut to a short, so 70000 would be stored as 4464.
        /// </summary>
        public static unsafe void set_RowsCount(XLFP* pNative, int count)
        {
            if (ADXXLLModule._Version < 12.0)
            {
                Marshal.WriteInt16((System.IntPtr)pNative, (short)count);
            }
            else
            {
                Marshal.WriteInt32((System.IntPtr)pNative, count);
            }
        }

        /// <summary>
        /// Uses the same width switch and truncation as set_RowsCount, written at offset 2 or 4.
        /// </summary>
        public static unsafe void set_ColumnsCount(XLFP* pNative, int count)
        {
            int sizeofintptr = Marshal.SizeOf(typeof(System.IntPtr));
            if (ADXXLLModule._Version < 12.0)
            {
                Marshal.WriteInt16((System.IntPtr)(((System.IntPtr)pNative).ToInt32() + 2), (short)count);
            }
            else
            {
                Marshal.WriteInt32((System.IntPtr)(((System.IntPtr)pNative).ToInt64() + 4), count);
            }
        }

        public static unsafe System.IntPtr get_Array(XLFP* pNative)
        {
            // The doubles always start at offset 8. Before version 12 the two 16-bit counts take
            // only 4 bytes, so the rest is padding; from version 12 on the two 32-bit counts fill
            // all 8.
            return (System.IntPtr)(((System.IntPtr)pNative).ToInt64() + 8);
        }

        public static unsafe double get_Value(XLFP* pNative, int index)
        {
            // The index is flat and row-major, so it is not checked against the rows and columns.
            // For example, in a 2x3 array the element at row 1, column 2 has index 5, at byte
            // offset 8 + 5*8 = 48.
            return *(double*)((System.IntPtr)(get_Array(pNative).ToInt64() +
                index * Marshal.SizeOf(typeof(double))));
        }

        /// <summary>
        /// Uses the same offset formula as get_Value and writes into the record's own storage. The
        /// record therefore needs 8 + rows*columns*8 bytes, which is 56 bytes for a 2x3 array.
        /// </summary>
        public static unsafe void set_Value(XLFP* pNative, int index, double value)
        {
            *(double*)((System.IntPtr)(get_Array(pNative).ToInt64() + 
                index * Marshal.SizeOf(typeof(double)))) = value;
        }
    }
    #endregion
}
