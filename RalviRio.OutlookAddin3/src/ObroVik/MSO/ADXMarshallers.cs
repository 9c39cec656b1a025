/*
 * Converts values between .NET objects and Excel's native XLOPER records for an XLL add-in,
 * through custom marshalers that the interop layer calls on function arguments and return values.
 * The static helpers on XLOPER read, set and OR the type tag and allocate typed buffers, choosing
 * the 16-byte layout used before version 12 or the 32-byte layout from ADXXLLModule._Version.
 * ADXExcelObjectMarshaler dispatches on the runtime type of a managed value and decodes native
 * values back. It either allocates a fresh buffer flagged with xlBitDLLFree or, when built around
 * an existing pointer, overwrites that buffer in place. Each marshaler class hands out a lazily
 * created shared instance (one per rank for the double-array one), and the in-place marshalers
 * wrap the native pointer instead of copying the value.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.Security;

namespace ObroVik.MSO
{
	/// <summary>
	/// Used only as a holder of static helpers over raw pointers. In the old layout the type tag
	/// sits at byte 8 of a 16-byte record; in the new layout it sits at byte 24 of a 32-byte
	/// record.
	/// </summary>
	internal struct XLOPER
	{
		/// <summary>
		/// (short*)pNative+4 advances 4×2 = 8 bytes, and (int*)pNative+6 advances 6×4 = 24 bytes.
		/// In the new layout the 32-bit tag word is read but cast to ushort, so any bits above
		/// 0xFFFF are dropped.
		/// </summary>
		public static ADXExcelType get_Type(IntPtr pNative)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					return (ADXExcelType)(*(ushort*)((short*)pNative+4));
				}
				else
				{
					return (ADXExcelType)(ushort)(*(uint*)((int*)pNative+6));
				}
			}
		}

		/// <summary>
		/// Replaces the whole tag, including any free bits already set. In the new layout the value
		/// is zero-extended into the 32-bit word.
		/// </summary>
		public static void set_Type(IntPtr pNative, ADXExcelType type)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					*((ADXExcelType*)((short*)pNative + 4)) = type;
				}
				else
				{
					((int*)pNative)[6] = (int)(ushort)type;
				}
			}
		}

		/// <summary>
		/// ORs bits into the tag without clearing existing ones. The create_* helpers are followed
		/// by this call to add xlBitDLLFree.
		/// </summary>
		public static void combine_Type(IntPtr pNative, ADXExcelType type)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					( * ( ushort *) (( short *) pNative + 4)) |= (ushort)type;
				}
				else
				{
					( * ( uint *) (( int *) pNative + 6)) |= (ushort)type;
				}
			}
		}
		/// <summary>
		/// Overload for raw bit values such as ADXXLLModule.xlBitDLLFree that are passed as ushort
		/// rather than as ADXExcelType.
		/// </summary>
		public static void combine_Type(IntPtr pNative, ushort type)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					( * ( ushort *) (( short *) pNative + 4)) |= type;
				}
				else
				{
					( * ( uint *) (( int *) pNative + 6)) |= type;
				}
			}
		}

		/// <summary>
		/// A zero pointer means allocate; otherwise the existing buffer is reused and only its tag
		/// is rewritten, leaving the value bytes as they were. isExcel4v switches the allocation
		/// from the module allocator to AllocCoTaskMem, so whoever releases the buffer must use the
		/// matching free.
		/// </summary>
		public static unsafe XLOPER* create_XLOPER(IntPtr pNative, ADXExcelType type, bool isExcel4v)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero)
					{
						if(!isExcel4v)
						{
							pNative = ADXXLLModule.AllocUnmanagedMemory(16);
						}
						else
						{
							pNative = Marshal.AllocCoTaskMem(16);
						}
					}
					*((ADXExcelType*)((short*)pNative + 4)) = type;
					return (XLOPER*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero)
					{
						if(!isExcel4v)
						{
							pNative = ADXXLLModule.AllocUnmanagedMemory(32);
						}
						else
						{
							pNative = Marshal.AllocCoTaskMem(32);
						}
					}
					((int*)pNative)[6] = (int)(ushort)type;
					return (XLOPER*)pNative;
				}
			}
		}

		/// <summary>
		/// Follows the same pattern as every create_* below: allocate only when given zero, then
		/// write the type code for the returned struct. The old layout writes a short, while the
		/// new layout writes a full int, which clears the upper half of the tag word.
		/// </summary>
		public static unsafe XLtypeNum* create_XLtypeNum(IntPtr pNative)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(16);
					}
					((short*)pNative)[4] = (short)1;
					return (XLtypeNum*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(32);
					}
					((int*)pNative)[6] = 1;
					return (XLtypeNum*)pNative;
				}
			}
		}

		public static unsafe XLtypeStr* create_XLtypeStr(IntPtr pNative)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(16);
					}
					((short*)pNative)[4] = (short)2;
					return (XLtypeStr*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(32);
					}
					((int*)pNative)[6] = (int)2;
					return (XLtypeStr*)pNative;
				}
			}
		}

		public static unsafe XLtypeBool* create_XLtypeBool(IntPtr pNative)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(16);
					}
					((short*)pNative)[4] = (short)4;
					return (XLtypeBool*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(32);
					}
					((int*)pNative)[6] = (int)4;
					return (XLtypeBool*)pNative;
				}
			}
		}

		public static unsafe XLtypeErr* create_XLtypeErr(IntPtr pNative)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(16);
					}
					((short*)pNative)[4] = (short)16;
					return (XLtypeErr*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(32);
					}
					((int*)pNative)[6] = (int)16;
					return (XLtypeErr*)pNative;
				}
			}
		}

		public static unsafe XLtypeInt* create_XLtypeInt(IntPtr pNative)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(16);
					}
					((short*)pNative)[4] = (short)0x800;
					return (XLtypeInt*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(32);
					}
					((int*)pNative)[6] = 0x800;
					return (XLtypeInt*)pNative;
				}
			}
		}

		public static unsafe XLtypeSRef* create_XLtypeSRef(IntPtr pNative)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(16);
					}
					((short*)pNative)[4] = (short)0x400;
					return (XLtypeSRef*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(32);
					}
					((int*)pNative)[6] = 0x400;
					return (XLtypeSRef*)pNative;
				}
			}
		}

		/// <summary>
		/// Only the tag is written; the handle and length fields keep whatever the buffer held, and
		/// the caller has to fill them.
		/// </summary>
		public static unsafe XLtypeBigData* create_XLtypeBigData(IntPtr pNative)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(16);
					}
					((short*)pNative)[4] = (short)0x802;
					return (XLtypeBigData*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(32);
					}
					((int*)pNative)[6] = 0x802;
					return (XLtypeBigData*)pNative;
				}
			}
		}

		public static unsafe XLtypeRef* create_XLtypeRef(IntPtr pNative)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(16);
					}
					((short*)pNative)[4] = (short)8;
					return (XLtypeRef*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory(32);
					}
					((int*)pNative)[6] = (int)8;
					return (XLtypeRef*)pNative;
				}
			}
		}

		/// <summary>
		/// The size is a count header plus one rectangle per entry: 2 + 6×count in the old layout
		/// and 4 + 16×count in the new one. For count 3 that is 20 or 52 bytes. With a non-zero
		/// pNative the existing header is kept and count is ignored. With zero pNative and count 0,
		/// a null pointer is returned.
		/// </summary>
		public static unsafe XLMRef* create_XLMRef(IntPtr pNative, ushort count)
		{
			unsafe
			{
				if(ADXXLLModule._Version < 12)
				{
					if(pNative == IntPtr.Zero && count > 0)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory((int)count*6 + 2);
						*((ushort*)pNative) = count;
					}
					return (XLMRef*)pNative;
				}
				else
				{
					if(pNative == IntPtr.Zero && count > 0)
					{
						pNative = ADXXLLModule.AllocUnmanagedMemory((int)count*16 + 4);
						*((ushort*)pNative) = count;
					}
					return (XLMRef*)pNative;
				}
			}
		}
	}

	internal partial class ADXExcelStringReturnMarshaler : ICustomMarshaler 
	{
		/// <summary>
		/// Shared instance built by GetInstance, whose pExcelNative stays zero.
		/// </summary>
		private static ICustomMarshaler instance = null;
		private static object thisLock = new object();
		/// <summary>
		/// Target string buffer when the instance is built around an existing XLOPER (see the
		/// in-place string path below); zero for the shared instance.
		/// </summary>
		private IntPtr pExcelNative = IntPtr.Zero;

		public ADXExcelStringReturnMarshaler()
		{
		}
		public ADXExcelStringReturnMarshaler(IntPtr pNative)
		{
			this.pExcelNative = pNative;
		}

		/// <summary>
		/// Takes the lock on every call, so only one shared instance is created even when threads
		/// race. The cookie is ignored.
		/// </summary>
		public static ICustomMarshaler GetInstance(string marshalCookie)
		{
			lock (thisLock)
			{
				if (instance == null)
				{
					instance = new ADXExcelStringReturnMarshaler();
				}
			}
			return instance;
		}

		public object MarshalNativeToManaged(IntPtr pNativeData)
		{
			// This class only marshals managed values to native ones; the reverse direction always
			// throws.
			throw new NotImplementedException("This marshaler only used for managed to native return type marshaling.");
		}

		public void CleanUpManagedData(Object ManagedObj)
		{
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
		}

		/// <summary>
		/// -1 is the ICustomMarshaler value for data that is not a fixed-size value type.
		/// </summary>
		public int GetNativeDataSize()
		{
			return -1;
		}
	}
		
	internal partial class ADXExcelDoubleArrayMarshaler : ICustomMarshaler 
	{
		/// <summary>
		/// Each rank has its own lock and lazily created instance, so the two ranks never block
		/// each other.
		/// </summary>
		private static object thisLock1 = new object();
		private static ADXExcelDoubleArrayMarshaler instance1 = null;
		
		private static object thisLock2 = new object();
		private static ADXExcelDoubleArrayMarshaler instance2 = null;

		/// <summary>
		/// Array rank, 1 or 2, taken from the cookie.
		/// </summary>
		private int rank;
		/// <summary>
		/// Existing FP buffer to fill; zero means AllocateFPAndCopy allocates one.
		/// </summary>
		private IntPtr pExcelNative = IntPtr.Zero;

		public ADXExcelDoubleArrayMarshaler(int rank)
		{
			this.rank = rank;
		}

		public ADXExcelDoubleArrayMarshaler(int rank, IntPtr pExcelNative)
		{
			this.rank = rank;
			this.pExcelNative = pExcelNative;
		}

		/// <summary>
		/// Only the exact strings "1" and "2" are accepted; any other cookie, including null,
		/// throws ArgumentException.
		/// </summary>
		public static ICustomMarshaler GetInstance(string marshalCookie)
		{
			if(marshalCookie == "1")
			{
				lock (thisLock1)
				{
					if (instance1 == null)
					{
						instance1 = new ADXExcelDoubleArrayMarshaler(1);
					}
				}
				return instance1;
			}
			else if(marshalCookie == "2")
			{
				lock (thisLock2)
				{
					if (instance2 == null)
					{
						instance2 = new ADXExcelDoubleArrayMarshaler(2);
					}
				}
				return instance2;
			}
			throw new ArgumentException("Invalid cookie for ADXExcelDoubleArrayMarshaler");
		}

		/// <summary>
		/// Copies a rows×columns block out of a row-major source whose row stride is allColumns
		/// into an FP array, allocating the FP array when none was supplied.
		/// </summary>
		unsafe private IntPtr AllocateFPAndCopy(double *pSrc, int rows, int columns, int allColumns)
		{
			unsafe
			{
				IntPtr pFPreturn = this.pExcelNative;

				// With zero columns, a missing buffer becomes a 1×1 array holding 0.0, and an
				// existing buffer is returned untouched.
				if(columns == 0)
				{
					if(pFPreturn == IntPtr.Zero)
					{
						pFPreturn = ADXXLLModule.AllocUnmanagedMemory(16);
						XLFP.set_RowsCount((XLFP*)pFPreturn, 1);
						XLFP.set_ColumnsCount((XLFP*)pFPreturn, 1);
						XLFP.set_Value((XLFP*)pFPreturn, 0, 0.0);
					}
					return pFPreturn;
				}
				// Only a newly allocated buffer gets its counts set. An existing buffer keeps its
				// own dimensions, so it must already hold at least rows×columns doubles.
				if(pFPreturn == IntPtr.Zero)
				{
					pFPreturn = (IntPtr)XLOPER.create_XLFP(ExcelAPI.CREATE_NEW, rows, columns,  false);
					XLFP.set_RowsCount((XLFP*)pFPreturn, rows);
					XLFP.set_ColumnsCount((XLFP*)pFPreturn, columns);
				}
				int n = rows*columns;
				// When the stride equals the width the block is contiguous, so a flat copy of
				// rows×columns values is enough.
				if(columns == allColumns)
				{
					CopyDoubles(pSrc, (double*)XLFP.get_Array((XLFP*)pFPreturn), n);
				}
				else
				{
					// Strided copy. For rows 2, columns 2 and allColumns 3, cell (1,1) goes to
					// destination index 1×2+1 = 3 and is read from source index 1×3+1 = 4.
					for(int i=0; i<rows; ++i)
					{
						for(int j=0; j<columns; ++j)
						{
							XLFP.set_Value((XLFP*)pFPreturn, i * columns + j, pSrc[i * allColumns + j]);
						}
					}
				}
				return pFPreturn;
			}
		}

		unsafe private void CopyDoubles(double * pSrc, double * pDest, int count) 
		{
			for(int i=0; i<count; i++)
				pDest[i] = pSrc[i];
		}

		public void CleanUpManagedData(Object ManagedObj)
		{
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}
	}

	internal class ADXExcelObjectMarshaler : ICustomMarshaler 
	{
		private static ICustomMarshaler instance = null;
		private static object thisLock = new object();
		/// <summary>
		/// CREATE_NEW marks the allocate-a-new-buffer mode. The shared instance from GetInstance
		/// always uses this mode.
		/// </summary>
		private IntPtr pNative = ExcelAPI.CREATE_NEW;

		public ADXExcelObjectMarshaler()
		{
		}
		/// <summary>
		/// Built around an existing XLOPER so that values are written into that buffer in place.
		/// </summary>
		public ADXExcelObjectMarshaler(IntPtr pNative)
		{
			this.pNative = pNative;
		}

		public static ICustomMarshaler GetInstance(string marshalCookie)
		{
			lock (thisLock)
			{
				if (instance == null)
				{
					instance = new ADXExcelObjectMarshaler();
				}
			}
			return instance;
		}

		/// <summary>
		/// Type tests run in order and the first match wins. A null argument fails every `is` test
		/// and falls through to the #VALUE! error at the end.
		/// </summary>
		public unsafe IntPtr MarshalManagedToNative(Object ManagedObj)
		{
			if(ManagedObj is double)
			{
				// On the CREATE_NEW path each branch calls ADXXLLModule.FreeUnmanagedMemory before
				// the create_* helper allocates.
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}
				XLtypeNum* buffer = XLOPER.create_XLtypeNum(this.pNative);
				XLtypeNum.set_Value(buffer, (double)ManagedObj);
				// xlBitDLLFree tells Excel to hand the buffer back to the add-in for release. The
				// bit is ORed in on the in-place path as well.
				XLtypeNum.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);
				return (IntPtr)buffer;
			}
			if(ManagedObj is string)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();

					// The shared string marshaler produces the native string, and its pointer is
					// stored as the value of the new string XLOPER.
					ICustomMarshaler marshaler = ADXExcelStringReturnMarshaler.GetInstance("");
				
					XLtypeStr* buffer = XLOPER.create_XLtypeStr(ExcelAPI.CREATE_NEW);
					XLtypeStr.set_Value(buffer, (ushort*)marshaler.MarshalManagedToNative(ManagedObj));
					XLtypeStr.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);
					return (IntPtr)buffer;
				}
				else
				{
					// create_XLtypeStr on an existing buffer rewrites only the tag, so get_Value
					// returns the string pointer already stored there. The text is written into
					// that pointer, and pNative is returned without the DLL-free bit.
					ICustomMarshaler marshaler = new ADXExcelStringReturnMarshaler((IntPtr)XLtypeStr.get_Value(XLOPER.create_XLtypeStr(this.pNative)));
					marshaler.MarshalManagedToNative(ManagedObj);
					return this.pNative;
				}
			}
			if(ManagedObj is DateTime)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}
				XLtypeNum* buffer = XLOPER.create_XLtypeNum(this.pNative);
				// ToOADate yields the OLE Automation serial day number, which is how Excel stores
				// dates as plain numbers.
				XLtypeNum.set_Value(buffer, ((DateTime)ManagedObj).ToOADate());
				XLtypeNum.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);
				return (IntPtr)buffer;
			}
			if(ManagedObj is bool)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}
				XLtypeBool* buffer = XLOPER.create_XLtypeBool(this.pNative);

				// Excel booleans are stored as 1 or 0; MarshalNativeToManaged treats only 1 as
				// true.
				XLtypeBool.set_Value(buffer, (bool)ManagedObj ? 1 : 0);
				XLtypeBool.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);

				return (IntPtr)buffer;
			}
			if(ManagedObj is ADXExcelError)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}
				XLtypeErr* buffer = XLOPER.create_XLtypeErr(this.pNative);

				XLtypeErr.set_Value(buffer, (ADXExcelError)ManagedObj);
				XLtypeErr.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);

				return (IntPtr)buffer;
			}
			if(ManagedObj is Missing)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}
				// The Missing tag always uses the module allocator, because isExcel4v is passed as
				// false.
				XLOPER* buffer = XLOPER.create_XLOPER(this.pNative, ADXExcelType.xlTypeMissing, false);
				XLOPER.combine_Type((IntPtr)buffer, ADXXLLModule.xlBitDLLFree);

				return (IntPtr)buffer;
			}
			if(ManagedObj is int)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}

				XLtypeNum* buffer = XLOPER.create_XLtypeNum(this.pNative);
				// int, uint, byte, ushort and decimal are all stored as Excel numbers, which are
				// doubles.
				XLtypeNum.set_Value(buffer, (int)ManagedObj);
				XLtypeNum.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);

				return (IntPtr)buffer;
			}
			if(ManagedObj is uint)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}

				XLtypeNum* buffer = XLOPER.create_XLtypeNum(this.pNative);
				XLtypeNum.set_Value(buffer, (uint)ManagedObj);
				XLtypeNum.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);

				return (IntPtr)buffer;
			}
			if(ManagedObj is byte)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}

				XLtypeNum* buffer = XLOPER.create_XLtypeNum(this.pNative);
				XLtypeNum.set_Value(buffer, (byte)ManagedObj);
				XLtypeNum.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);

				return (IntPtr)buffer;
			}
			if(ManagedObj is ushort)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}

				XLtypeNum* buffer = XLOPER.create_XLtypeNum(this.pNative);
				XLtypeNum.set_Value(buffer, (ushort)ManagedObj);
				XLtypeNum.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);

				return (IntPtr)buffer;
			}
			if(ManagedObj is decimal)
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}

				XLtypeNum* buffer = XLOPER.create_XLtypeNum(this.pNative);
				// The decimal is narrowed to the nearest double, so digits beyond double precision
				// are lost.
				XLtypeNum.set_Value(buffer, (double)(decimal)ManagedObj);
				XLtypeNum.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);

				return (IntPtr)buffer;
			}
			// Object arrays are delegated to ADXExcelObjectArrayMarshaler with rank 1 or 2. In
			// place, that marshaler writes into pNative, and pNative is returned.
			if(ManagedObj is object[])
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					return ADXExcelObjectArrayMarshaler.GetInstance("1").MarshalManagedToNative(ManagedObj);
				}
				else
				{
					ICustomMarshaler marshaler = new ADXExcelObjectArrayMarshaler(1, this.pNative);
					marshaler.MarshalManagedToNative(ManagedObj);
					return this.pNative;
				}
			}
			if(ManagedObj is object[,])
			{
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					return ADXExcelObjectArrayMarshaler.GetInstance("2").MarshalManagedToNative(ManagedObj);
				}
				else
				{
					ICustomMarshaler marshaler = new ADXExcelObjectArrayMarshaler(2, this.pNative);
					marshaler.MarshalManagedToNative(ManagedObj);
					return this.pNative;
				}
			}
			if(ManagedObj is double[])
			{
				// Array.Copy boxes each double into the object[], so the array reuses the
				// object-array path and each cell becomes a numeric XLOPER.
				double[] d = (double[])ManagedObj;
				Object[] res = new Object[d.Length];
				Array.Copy(d, res, d.Length);

				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					return ADXExcelObjectArrayMarshaler.GetInstance("1").MarshalManagedToNative(res);
				}
				else
				{
					ICustomMarshaler marshaler = new ADXExcelObjectArrayMarshaler(1, this.pNative);
					marshaler.MarshalManagedToNative(res);
					return this.pNative;
				}
			}
			if(ManagedObj is double[,])
			{
				double[,] d = (double[,])ManagedObj;
				Object[,] res = new Object[d.GetLength(0), d.GetLength(1)];
				// Array.Copy walks multidimensional arrays in row-major order over rows×columns
				// elements. Because both arrays have the same shape, each cell lands at the same
				// index.
				Array.Copy(d, res, d.GetLength(0) * d.GetLength(1));
			
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					return ADXExcelObjectArrayMarshaler.GetInstance("2").MarshalManagedToNative(res);
				}
				else
				{
					ICustomMarshaler marshaler = new ADXExcelObjectArrayMarshaler(2, this.pNative);
					marshaler.MarshalManagedToNative(res);
					return this.pNative;
				}
			}
			if(ManagedObj is ADXExcelRef)
			{
				ADXExcelRef xRef = (ADXExcelRef)ManagedObj;
				
				// Builds a new reference XLOPER holding the sheet id and a fresh rectangle array
				// with one entry per item in References. The count is narrowed to ushort.
				if(this.pNative == ExcelAPI.CREATE_NEW)
				{
					ADXXLLModule.FreeUnmanagedMemory();

					XLtypeRef* buffer = XLOPER.create_XLtypeRef(ExcelAPI.CREATE_NEW);
					XLtypeRef.set_Sheet(buffer, (ulong)xRef.SheetId);
				
					XLMRef* pArray = XLOPER.create_XLMRef(ExcelAPI.CREATE_NEW, (ushort)xRef.References.Count);
					XLtypeRef.set_Array(buffer, (IntPtr)pArray);

					XLtypeRef.combine_Type(buffer, ADXXLLModule.xlBitDLLFree);

					for(int i = 0; i < xRef.References.Count; ++i)
					{
						XLMRef.set_Rectangle(pArray, i, new XlRectangle(xRef.References[i].RowFirst, xRef.References[i].RowLast, xRef.References[i].ColumnFirst, xRef.References[i].ColumnLast)); 
					}
				
					return (IntPtr)buffer;
				}
				else
				{
					// Free bits are masked so the tag compares to the plain type. Only existing
					// single- and multi-area reference buffers are updated; any other type is
					// returned untouched.
					ADXExcelType type = XLOPER.get_Type(this.pNative) & ~ADXExcelType.xlFreeAuxiliary & ~ADXExcelType.xlFree;
					if(type == ADXExcelType.xlTypeSReference)
					{
						XLtypeSRef* buffer = XLOPER.create_XLtypeSRef(this.pNative);
						// A single-area reference has no sheet field, so only the xRef's own row
						// and column bounds are written.
						XLtypeSRef.set_Value(buffer, new XlRectangle(xRef.RowFirst, xRef.RowLast, xRef.ColumnFirst, xRef.ColumnLast));
					}
					else if(type == ADXExcelType.xlTypeReference)
					{
						XLtypeRef* buffer = XLOPER.create_XLtypeRef(this.pNative);
						XLtypeRef.set_Sheet(buffer, (ulong)xRef.SheetId);

						XLMRef* pArray = (XLMRef*)XLtypeRef.get_Array(buffer);

						// Never writes more rectangles than the existing array holds; extra
						// references are dropped and the stored count stays the same.
						int count = Math.Min(xRef.References.Count, XLMRef.get_Count(pArray));

						for(int i = 0; i < count; ++i)
						{
							XLMRef.set_Rectangle(pArray, i, new XlRectangle(xRef.References[i].RowFirst, xRef.References[i].RowLast, xRef.References[i].ColumnFirst, xRef.References[i].ColumnLast)); 
						}
					}
					return this.pNative;												
				}
			}
			// Any unmatched type, including null, becomes #VALUE!.
			if(this.pNative == ExcelAPI.CREATE_NEW)
			{
				ADXXLLModule.FreeUnmanagedMemory();
			}
			XLtypeErr* defaultbuffer = XLOPER.create_XLtypeErr(this.pNative);
			XLtypeErr.set_Value(defaultbuffer, ADXExcelError.xlErrorValue);
			XLtypeErr.combine_Type(defaultbuffer, ADXXLLModule.xlBitDLLFree);

			return (IntPtr)defaultbuffer;
		}

		public unsafe Object MarshalNativeToManaged(IntPtr pNativeData)
		{
			Object retObject = null;
			// Both free bits are cleared so that buffers flagged for freeing still match the plain
			// case labels.
			ADXExcelType type = XLOPER.get_Type(pNativeData) & ~ADXExcelType.xlFreeAuxiliary & ~ADXExcelType.xlFree;

			switch(type)
			{
				case ADXExcelType.xlTypeNumber:
				{
					retObject = XLtypeNum.get_Value((XLtypeNum*)pNativeData);
					break;
				}
				case ADXExcelType.xlTypeString:
				{
					if(ADXXLLModule._Version < 12)
					{
						sbyte *pbuffer = (sbyte *)XLtypeStr.get_Value((XLtypeStr*)pNativeData);
						// Old layout: the first byte is the length, and the ANSI bytes that follow
						// are decoded with the default code page. A length byte of 3 reads bytes 1
						// to 3.
						retObject = new String(pbuffer + 1, 0, *(byte*)pbuffer, Encoding.Default);
					}
					else
					{
						ushort *pbuffer = XLtypeStr.get_Value((XLtypeStr*)pNativeData);
						// New layout: the first ushort is the character count, followed by UTF-16
						// text. The byte length is count×2, so 5 characters means 10 bytes
						// starting at byte 2.
						retObject = new String((sbyte *)(pbuffer + 1), 0, (*pbuffer) * 2, Encoding.Unicode);
					}
					break;
				}
				case ADXExcelType.xlTypeBoolean:
				{
					retObject = (XLtypeBool.get_Value((XLtypeBool*)pNativeData) == 1);
					break;
				}
				case ADXExcelType.xlTypeError:
				{
					retObject = XLtypeErr.get_Value((XLtypeErr*)pNativeData);
					break;
				}
				case ADXExcelType.xlTypeMissing:
				{
					retObject = System.Reflection.Missing.Value;
					break;
				}
				case ADXExcelType.xlTypeEmpty:
				{
					retObject = null;
					break;
				}
				case ADXExcelType.xlTypeArray:
				{
					// w holds the row count and h the column count. Each cell is decoded by a
					// recursive call, so nested values follow the same rules.
					int w = XLtypeMulti.get_RowsCount((XLtypeMulti*)pNativeData);
					int h = XLtypeMulti.get_ColumnsCount((XLtypeMulti*)pNativeData);

					object[,] pObjs = new object[w,h];
					for(int i=0; i<w; ++i)
					{
						for(int j=0; j<h; ++j)
						{
							pObjs[i, j] = this.MarshalNativeToManaged((IntPtr)XLtypeMulti.get_XLOPER((XLtypeMulti*)pNativeData, i, j));
						}
					}
					retObject = pObjs;
					break;
				}
				case ADXExcelType.xlTypeReference:
				{
					ulong sheetId = XLtypeRef.get_Sheet((XLtypeRef*)pNativeData);
					IntPtr pArray = XLtypeRef.get_Array((XLtypeRef*)pNativeData);
					// With no rectangle array, the result is a reference of all zeros on the given
					// sheet.
					if(pArray == IntPtr.Zero)
					{
						retObject = new ADXExcelRef(0, 0, 0, 0, sheetId);
					}
					else
					{
						ushort count = XLMRef.get_Count((XLMRef*)pArray);
						// Rectangle 0 seeds the ADXExcelRef whenever the array pointer is
						// non-null. The remaining rectangles are appended in order.
						XlRectangle xlRec = XLMRef.get_Rectangle((XLMRef*)pArray, 0);
						ADXExcelRef xRef = new ADXExcelRef(xlRec.RowFirst, xlRec.RowLast, xlRec.ColumnFirst, xlRec.ColumnLast, sheetId);
						for(int i = 1; i < count; ++i)
						{
							xlRec = XLMRef.get_Rectangle((XLMRef*)pArray, i);
							xRef.AddReference(xlRec.RowFirst, xlRec.RowLast, xlRec.ColumnFirst, xlRec.ColumnLast);
						}
						retObject = xRef;
					}
					break;
				}
				case ADXExcelType.xlTypeSReference:
				{
					XlRectangle xlRec = XLtypeSRef.get_Value((XLtypeSRef*)pNativeData);
					// A single-area reference carries no sheet, so 0 is used.
					retObject = new ADXExcelRef(xlRec.RowFirst, xlRec.RowLast, xlRec.ColumnFirst, xlRec.ColumnLast, 0);
					break;
				}
				case ADXExcelType.xlTypeBigData:
				{
					// The data handle is locked only for the copy. The unlock sits in finally, so
					// it still runs if Marshal.Copy throws.
					byte[] pData = new byte[XLtypeBigData.get_Count((XLtypeBigData*)pNativeData)];
					try
					{
						Marshal.Copy(ExcelAPI.GlobalLock(XLtypeBigData.get_Buffer((XLtypeBigData*)pNativeData)), pData, 0, pData.Length);
					}
					finally
					{
						ExcelAPI.GlobalUnlock(XLtypeBigData.get_Buffer((XLtypeBigData*)pNativeData));
					}
					retObject = pData;
					break;
				}
				// Any other tag yields null, the same as an empty value.
				default:
				{
					retObject = null;
					break;
				}
			}
			return retObject;
		}

		/// <summary>
		/// Left empty, so the interop layer frees neither side; buffers returned in CREATE_NEW mode
		/// carry xlBitDLLFree instead.
		/// </summary>
		public void CleanUpManagedData(Object ManagedObj)
		{
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}
	}

	/// <summary>
	/// Marshals only from native to managed, returning a wrapper that keeps the native pointer, so
	/// the value stays in Excel's memory. The managed-to-native direction always yields a zero
	/// pointer.
	/// </summary>
	internal class ADXExcelInPlaceMarshaler : ICustomMarshaler 
	{
		private static ICustomMarshaler instance = null;
		private static object thisLock = new object();
		
		public ADXExcelInPlaceMarshaler()
		{
		}

		public static ICustomMarshaler GetInstance(string marshalCookie)
		{
			lock (thisLock)
			{
				if (instance == null)
				{
					instance = new ADXExcelInPlaceMarshaler();
				}
			}
			return instance;
		}

		public IntPtr MarshalManagedToNative(Object ManagedObj)
		{
			return IntPtr.Zero;
		}

		public Object MarshalNativeToManaged(IntPtr pNativeData)
		{
			// Free bits are masked here as in ADXExcelObjectMarshaler, so the wrapper sees the
			// plain type.
			ADXExcelType type = XLOPER.get_Type(pNativeData) & ~ADXExcelType.xlFreeAuxiliary & ~ADXExcelType.xlFree;
			return new ADXExcelInPlaceValue(pNativeData, type);
		}

		public void CleanUpManagedData(Object ManagedObj)
		{
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}
	}

	/// <summary>
	/// Wraps the native pointer as an ADXExcelInPlaceDoubleArray without checking its type tag. The
	/// managed-to-native direction returns a zero pointer.
	/// </summary>
	internal class ADXExcelInPlaceDoubleArrayMarshaler : ICustomMarshaler 
	{
		private static ICustomMarshaler instance = null;
		private static object thisLock = new object();
		
		public ADXExcelInPlaceDoubleArrayMarshaler()
		{
		}

		public static ICustomMarshaler GetInstance(string marshalCookie)
		{
			lock (thisLock)
			{
				if (instance == null)
				{
					instance = new ADXExcelInPlaceDoubleArrayMarshaler();
				}
			}
			return instance;
		}

		public IntPtr MarshalManagedToNative(Object ManagedObj)
		{
			return IntPtr.Zero;
		}

		public Object MarshalNativeToManaged(IntPtr pNativeData)
		{
			return new ADXExcelInPlaceDoubleArray(pNativeData);
		}

		public void CleanUpManagedData(Object ManagedObj)
		{
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}
	}
}
