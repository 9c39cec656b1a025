using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ObroVik.MSO;
using System.Diagnostics;
using System.Reflection;

namespace ObroVik.MSO
{
    /// <summary>
    /// The ADXExcelRef class supports Excel XL4 XLL interface, represents a reference to an Excel area.
    /// </summary>
    [ComVisible(false)]
    public class ADXExcelRef
    {
        /// <summary>
        /// Holds the sheet identifier as raw bits; safe mode moves it across the host call boundary
        /// packed inside a double, so its bits must be preserved exactly rather than converted
        /// numerically.
        /// </summary>
        private ulong sheetId;
        /// <summary>
        /// When true, every host access goes through the application's Run method instead of direct
        /// native calls, and failures are traced and turned into null or false instead of being
        /// thrown.
        /// </summary>
        private bool safeMode;

        /// <summary>
        /// The ADXExcelRef constructor. Uses the active worksheet as the host.
        /// </summary>
        /// <param name="row">The row index of the first cell in the area.
        /// </param>
        /// <param name="column">The column index of the first cell in the area.
        /// </param>
        public ADXExcelRef(int row, int column) : this(row, row, column, column)
        {
        }

        /// <summary>
        /// The ADXExcelRef constructor. Uses the active worksheet as the host.
        /// </summary>
        /// <param name="rowFirst">The row index of the first cell in the area.
        /// </param>
        /// <param name="rowLast">The row index of the last cell in the area.
        /// </param>
        /// <param name="columnFirst">The column index of the first cell in the 
        /// area.</param>
        /// <param name="columnLast">The column index of the last cell in the 
        /// area.</param>
        public ADXExcelRef(int rowFirst, int rowLast, int columnFirst,
            int columnLast) : this(rowFirst, rowLast, columnFirst, columnLast, (ulong)0)
        {
            // The chained constructor stored a sheet id of zero; it is replaced here by the id of
            // the active sheet, so this constructor always makes a native call.
            ADXExcelRef sheetRef = (ADXExcelRef)ExcelAPI.Excel(ExcelAPI.xlSheetId);
            sheetId = sheetRef.sheetId;
        }

        /// <summary>
        /// The ADXExcelRef constructor. Uses the active worksheet as the host.
        /// </summary>
        /// <param name="rowFirst">The row index of the first cell in the area.
        /// </param>
        /// <param name="rowLast">The row index of the last cell in the area.
        /// </param>
        /// <param name="columnFirst">The column index of the first cell in the 
        /// area.</param>
        /// <param name="columnLast">The column index of the last cell in the 
        /// area.</param>
        /// <param name="safeMode">The 'true' value indicates that the add-in is 
        /// working in the 'safe mode'.</param>
        public ADXExcelRef(int rowFirst, int rowLast, int columnFirst,
            int columnLast, bool safeMode) : this(rowFirst, rowLast, columnFirst, columnLast, (ulong)0)
        {
            // Safe mode has to be recorded before the branch because GetValue and SetValue later
            // pick their path from this field.
            this.safeMode = safeMode;
            if (safeMode)
            {
                try
                {
                    // If the application object is unavailable, the sheet id stays zero and no
                    // error is raised.
                    object asynchronousCalls = ExcelHost.Application;
                    if (asynchronousCalls != null)
                    {
                        // The sheet id comes back as a double whose bits carry the 64-bit id; a
                        // numeric cast would corrupt it, so DoubleToInt64Bits reinterprets the
                        // bits instead.
                        double sheetIdDouble = Convert.ToDouble(asynchronousCalls.GetType().InvokeMember("Run",
                            BindingFlags.InvokeMethod, null, asynchronousCalls,
                            new object[] { "get_sheet_id", 0 }));
                        this.sheetId = (ulong) BitConverter.DoubleToInt64Bits(sheetIdDouble);
                    }
                }
                catch (Exception ex)
                {
                    // A failure here leaves a usable reference with sheet id zero rather than
                    // aborting construction.
                    Trace.WriteLine("ADXExcelRef constructor failed. " + ex.Message);
                }
            }
            else
            {
                ADXExcelRef sheetRef = (ADXExcelRef)ExcelAPI.Excel(ExcelAPI.xlSheetId);
                sheetId = sheetRef.sheetId;
            }
        }

        /// <summary>
        /// Holds at least one rectangle once construction finishes, because every constructor
        /// chains to the internal one that adds the first area. The first-cell properties depend on
        /// this.
        /// </summary>
        private List<XlRectangle> rectangles = new List<XlRectangle>();

        /// <summary>
        /// Stores the sheet id as given, without asking the host; zero stands for no worksheet.
        /// </summary>
        internal ADXExcelRef(int rowFirst, int rowLast, int columnFirst,
            int columnLast, ulong sheetId)
        {
            this.sheetId = sheetId;
            XlRectangle xlRect = new XlRectangle(rowFirst, rowLast, 
                columnFirst, columnLast);
            rectangles.Add(xlRect);
        }

        /// <summary>
        /// The ADXExcelRef constructor.
        /// </summary>
        /// <param name="rowFirst">The row index of the first cell in the area.
        /// </param>
        /// <param name="rowLast">The row index of the last cell in the area.
        /// </param>
        /// <param name="columnFirst">The column index of the first cell in the 
        /// area.</param>
        /// <param name="columnLast">The column index of the last cell in the 
        /// area.</param>
        /// <param name="sheetId">The numeric ID that identifies the worksheet, 
        /// or 0 if there is no worksheet.</param>
        /// <param name="safeMode">The 'true' value indicates that the add-in 
        /// is working in the 'safe mode'.</param>
        public ADXExcelRef(int rowFirst, int rowLast, int columnFirst, 
            int columnLast, long sheetId, bool safeMode) : 
            this(rowFirst, rowLast, columnFirst, columnLast, (ulong)sheetId)
        {
            // The sheet id comes from the caller here, so safe mode only decides how later reads
            // and writes reach the host.
            this.safeMode = safeMode;
        }

        /// <summary>
        /// The ADXExcelRef constructor.
        /// </summary>
        /// <param name="rowFirst">The row index of the first cell in the area.
        /// </param>
        /// <param name="rowLast">The row index of the last cell in the area.
        /// </param>
        /// <param name="columnFirst">The column index of the first cell in the 
        /// area.</param>
        /// <param name="columnLast">The column index of the last cell in the 
        /// area.</param>
        /// <param name="sheetName">The name of the sheet that contains the 
        /// area.</param>
        /// <param name="safeMode">The 'true' value indicates that the add-in 
        /// is working in the 'safe mode'.</param>
        public ADXExcelRef(int rowFirst, int rowLast, int columnFirst, 
            int columnLast, string sheetName, bool safeMode) : this(rowFirst, 
            rowLast, columnFirst, columnLast, (ulong)0)
        {
            this.safeMode = safeMode;
            if (safeMode)
            {
                try
                {
                    object asynchronousCalls = ExcelHost.Application;
                    if (asynchronousCalls != null)
                    {
                        // The sheet name is written to unmanaged memory, and its address is sent
                        // to the host packed into the bits of a double. A zero address skips the
                        // call and leaves the sheet id at zero.
                        IntPtr unmanagedMemory = ExcelAPI.PrepareExcelCall(sheetName);
                        long pNativeXLMRef = unmanagedMemory.ToInt64();
                        if (pNativeXLMRef != 0)
                        {
                            // Int64BitsToDouble reinterprets the pointer bits and does not convert
                            // the value numerically; the receiving side has to undo this the same
                            // way.
                            double pNativeXLMRefDouble = BitConverter.Int64BitsToDouble(pNativeXLMRef);
                            double sheetIdDouble = Convert.ToDouble(asynchronousCalls.GetType().InvokeMember("Run",
                                BindingFlags.InvokeMethod, null, asynchronousCalls,
                                new object[] { "get_sheet_id", pNativeXLMRefDouble }));
                            this.sheetId = (ulong) BitConverter.DoubleToInt64Bits(sheetIdDouble);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("ADXExcelRef constructor failed. " + ex.Message);
                }

            }
            else
            {
                // Direct path: asks the native interface for the id of the named sheet instead of
                // the active one.
                ADXExcelRef externalRef = (ADXExcelRef)
                    ExcelAPI.Excel(ExcelAPI.xlSheetId, sheetName);
                sheetId = externalRef.sheetId;
            }
        }

        /// <summary>
        /// The AddReference method adds a reference to an additional area. 
        /// </summary>
        /// <param name="rowFirst">The row index of the first cell in the area.
        /// </param>
        /// <param name="rowLast">The row index of the last cell in the area.
        /// </param>
        /// <param name="columnFirst">The column index of the first cell in the 
        /// area.</param>
        /// <param name="columnLast">The column index of the last cell in the 
        /// area.</param>
        public void AddReference(int rowFirst, int rowLast, int columnFirst, 
            int columnLast)
        {
            // The area count is capped below 65535, which keeps it within an unsigned 16-bit
            // value, the width of the count field in the native multi-area reference layout (see
            // XLMRef.get_Count).
            if (rectangles.Count < 65535)
            {
                XlRectangle xlRect = new XlRectangle(rowFirst, rowLast, 
                    columnFirst, columnLast);
                rectangles.Add(xlRect);
            }
            else
            {
                // Reaching the cap throws rather than dropping the area, so callers never end up
                // with a silently truncated reference.
                throw new OverflowException("Maximum number of references " +
                    "exceeded.");
            }
        }

        /// <summary>
        /// Gets the row index of the first cell contained in the first 
        /// rectangle.
        /// </summary>
        public int RowFirst
        {
            get
            {
                // Reports only the first rectangle; any areas added later are reachable through
                // References.
                return rectangles[0].RowFirst;
            }
        }

        /// <summary>
        /// Gets the row index of the last cell in the first rectangle.
        /// </summary>
        public int RowLast        
        {
            get
            {
                return rectangles[0].RowLast;
            }
        }

        /// <summary>
        /// Gets the column index of the first cell in the first rectangle.
        /// </summary>
        public int ColumnFirst
        {
            get
            {
                return rectangles[0].ColumnFirst;
            }
        }

        /// <summary>
        ///  Gets the column index of the last cell in the first rectangle.
        /// </summary>
        public int ColumnLast
        {
            get
            {
                return rectangles[0].ColumnLast;
            }
        }

        /// <summary>
        /// Gets the numeric ID that identifies a related Excel worksheet, or 
        /// 0 if there is no worksheet.
        /// </summary>
        public long SheetId
        {
            get
            {
                // The unsigned id is reinterpreted as signed, so ids with the high bit set appear
                // negative to callers.
                return (long)sheetId;
            }
        }

        /// <summary>
        /// Exposes the unsigned id for internal marshaling so no sign conversion happens there.
        /// </summary>
        internal ulong _SheetId
        {
            get
            {
                return sheetId;
            }
        }

        /// <summary>
        /// Gets the list of ADXExcelRef objects that provides information about 
        /// all rectangles that refer to the sheet.
        /// </summary>
        public List<ADXExcelRef> References
        {
            get
            {
                // Returns a fresh single-area reference for each rectangle. The copies do not
                // inherit safe mode, and changing the list does not change this object.
                List<ADXExcelRef> refs = new List<ADXExcelRef>();
                foreach (XlRectangle rect in rectangles)
                {
                    refs.Add(new ADXExcelRef(rect.RowFirst, rect.RowLast, 
                        rect.ColumnFirst, rect.ColumnLast, this.sheetId));
                }
                return refs;
            }
        }

        /// <summary>
        /// The GetValue method gets the actual value of the Excel area. If the 
        /// area contains a reference, the reference is coerced into the value.
        /// </summary>
        /// <returns>An object that represents the value that was obtained from
        /// the Excel area.</returns>
        public object GetValue()
        {
            if (safeMode)
            {
                try
                {
                    object asynchronousCalls = ExcelHost.Application;
                    if (asynchronousCalls != null)
                    {
                        // The reference is written to unmanaged memory and its address travels
                        // packed in a double, as in the constructors.
                        IntPtr unmanagedMemory = ExcelAPI.PrepareExcelCall(this);
                        long pNativeXLMRef = unmanagedMemory.ToInt64();
                        if (pNativeXLMRef != 0)
                        {
                            double pNativeXLMRefDouble = BitConverter.Int64BitsToDouble(pNativeXLMRef);
                            return asynchronousCalls.GetType().InvokeMember("Run",
                                BindingFlags.InvokeMethod, null, asynchronousCalls,
                                new object[] { "get_range_value", pNativeXLMRefDouble });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("GetValue failed (ADXExcelRef class). " + ex.Message);
                }
                // Any failure in safe mode gives null, so callers cannot tell an empty cell apart
                // from a failed read.
                return null;
            }
            // The direct path coerces the reference into its value through the native interface,
            // and errors are not caught here.
            return ExcelAPI.Excel(ExcelAPI.xlCoerce, this);
        }

        /// <summary>
        /// Sets the Excel area to the specified value.
        /// </summary>
        /// <param name="value">The value that needs to be set.</param>
        /// <returns>True, if the specified value has been successfully set to 
        /// the Excel area; otherwise, false.</returns>
        public bool SetValue(object value)
        {
            if (safeMode)
            {
                try
                {
                    object asynchronousCalls = ExcelHost.Application;
                    if (asynchronousCalls != null)
                    {
                        IntPtr unmanagedMemory = ExcelAPI.PrepareExcelCall(this, value);
                        long pNativeXLMRef = unmanagedMemory.ToInt64();
                        if (pNativeXLMRef != 0)
                        {
                            double pNativeXLMRefDouble = BitConverter.Int64BitsToDouble(pNativeXLMRef);
                            object result = asynchronousCalls.GetType().InvokeMember("Run",
                                BindingFlags.InvokeMethod, null, asynchronousCalls,
                                new object[] { "set_range_value", pNativeXLMRefDouble });
                            // A non-boolean result counts as failure and falls through to false.
                            if (result is bool)
                            {
                                return (bool)result;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("SetValue failed (ADXExcelRef class). " + ex.Message);
                }
                return false;
            }
            // On the direct path the native result is cast to bool, so any other result type
            // throws.
            return (bool)ExcelAPI.Excel(ExcelAPI.xlSet, this, value);
        }

        /// <summary>
        /// Gets a string representation of the Excel area in the A1 style.
        /// </summary>
        /// <returns>A string representation of the Excel area.</returns>
        public string ConvertToA1Style()
        {
            // These conversions always use the native interface, even when safe mode is on. The
            // final argument chooses A1 style when true and R1C1 style when false.
            return (string)ExcelAPI.Excel(ExcelAPI.xlfReftext, this, true);
        }
        
        /// <summary>
        /// Gets a string representation of the Excel area in the R1C1 style.
        /// </summary>
        /// <returns>A string representation of the Excel area.</returns>
        public string ConvertToR1C1Style()
        {
            return (string)ExcelAPI.Excel(ExcelAPI.xlfReftext, this, false);
        }

    }
      
}
