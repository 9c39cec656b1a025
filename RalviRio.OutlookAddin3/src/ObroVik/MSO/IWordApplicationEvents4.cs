/*
 * Declares the COM interop surface that .NET code uses to talk to Office hosts. It holds IDispatch
 * event-sink interfaces for Word application and custom task pane events, and IDispatch interfaces
 * for a picture object and a solutions module. It also holds enums, delegates for color-scheme and
 * command-bar events, and a fixed-size length-prefixed byte string struct. The IDispatch
 * interfaces are bound by dispatch id rather than by member order. Where an event passes `ref
 * bool` or `ref int`, the handler's value is marshaled back to the host that raised it.
 */
namespace ObroVik.MSO
{
    /// <summary>
    /// Event sink marked ComImport and IDispatch, so the host reaches each handler through Invoke
    /// using its DispId. The GUID must match the event interface the host raises, or no event
    /// arrives.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.GuidAttribute("00020A01-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public interface IWordApplicationEvents4
    {
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void Startup();

        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void Quit();

        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void DocumentChange();

        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void DocumentOpen(object doc);

        /// <summary>
        /// The `ref` flag is copied back to the host after the handler returns, so a handler that
        /// sets it passes that choice to the code that raised the event. No member here uses DispId
        /// 5; ids need not be contiguous.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void DocumentBeforeClose(object doc, ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(7)]
        void DocumentBeforePrint(object doc, ref bool cancel);

        /// <summary>
        /// Both flags travel back to the host, so a handler can change either one before returning.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void DocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void NewDocument(object doc);

        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void WindowActivate(object doc, object wn);

        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void WindowDeactivate(object doc, object wn);

        [System.Runtime.InteropServices.DispIdAttribute(12)]
        void WindowSelectionChange(object sel);

        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void WindowBeforeRightClick(object sel, ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void WindowBeforeDoubleClick(object sel, ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(15)]
        void EPostagePropertyDialog(object document);

        [System.Runtime.InteropServices.DispIdAttribute(16)]
        void EPostageInsert(object document);

        [System.Runtime.InteropServices.DispIdAttribute(17)]
        void MailMergeAfterMerge(object document, object documentResult);

        [System.Runtime.InteropServices.DispIdAttribute(18)]
        void MailMergeAfterRecordMerge(object document);

        /// <summary>
        /// The record bounds arrive by value; only the `cancel` flag is written back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        void MailMergeBeforeMerge(object document, long startRecord, long endRecord, ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(20)]
        void MailMergeBeforeRecordMerge(object document, ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(21)]
        void MailMergeDataSourceLoad(object document);

        [System.Runtime.InteropServices.DispIdAttribute(22)]
        void MailMergeDataSourceValidate(object document, ref bool handled);

        [System.Runtime.InteropServices.DispIdAttribute(23)]
        void MailMergeWizardSendToCustom(object document);

        /// <summary>
        /// All three `ref` values are marshaled back, so a handler may change the from and to
        /// states as well as `handled`.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        void MailMergeWizardStateChange(object document, ref int fromState, ref int toState, ref bool handled);

        [System.Runtime.InteropServices.DispIdAttribute(25)]
        void WindowSize(object document, object window);

        /// <summary>
        /// `reason` is passed by reference, so a value the handler assigns is returned to the host.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        void XMLSelectionChange(object selection, object oldXMLNode, object newXMLNode, ref long reason);

        [System.Runtime.InteropServices.DispIdAttribute(27)]
        void XMLValidationError(object xmlNode);

        /// <summary>
        /// The sync kind is typed with an enum from this namespace, so only its underlying integer
        /// crosses the COM boundary.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        void DocumentSync(object document, ObroVik.MSO.ADXSyncEventType syncEventType);

        /// <summary>
        /// The two strings are marshaled as null-terminated UTF-16 pointers, and only `fCancel` is
        /// written back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        void EPostageInsertEx(object document, int cpDeliveryAddrStart, int cpDeliveryAddrEnd, int cpReturnAddrStart, int cpReturnAddrEnd, int xaWidth, int yaHeight, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string bstrPrinterName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string bstrPaperFeed, bool fPrint, ref bool fCancel);

        [System.Runtime.InteropServices.DispIdAttribute(30)]
        void MailMergeDataSourceValidate2(object doc, ref bool handled);

        /// <summary>
        /// The protected-view handlers are declared with DispIds 35, 33, 32, 36, 31 and 34 out of
        /// order. This is harmless because dispatch goes by id, not position. The window arrives as
        /// a COM interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        void ProtectedViewWindowActivate([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] object pvWindow);

        /// <summary>
        /// `cancel` is marked both In and Out, so the host's value is visible on entry and the
        /// handler's value is returned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        void ProtectedViewWindowBeforeClose([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] object pvWindow, [System.Runtime.InteropServices.InAttribute()] int closeReason, [System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.OutAttribute()] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(32)]
        void ProtectedViewWindowBeforeEdit([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] object pvWindow, [System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.OutAttribute()] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(36)]
        void ProtectedViewWindowDeactivate([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] object pvWindow);

        [System.Runtime.InteropServices.DispIdAttribute(31)]
        void ProtectedViewWindowOpen([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] object pvWindow);

        [System.Runtime.InteropServices.DispIdAttribute(34)]
        void ProtectedViewWindowSize([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] object pvWindow);
    }

    /// <summary>
    /// Explicit values fix each member's integer, and that integer is what passes to and from COM.
    /// </summary>
    internal enum MsoControlOLEUsage
    {

        msoControlOLEUsageNeither = 0,

        msoControlOLEUsageServer = 1,

        msoControlOLEUsageClient = 2,

        msoControlOLEUsageBoth = 3,
    }

    /// <summary>
    /// Members are listed out of numeric order: Number is 1, Boolean 2, Date 3, String 4 and Float
    /// 5. Only the assigned values count.
    /// </summary>
    internal enum MsoDocProperties
    {

        msoPropertyTypeBoolean = 2,

        msoPropertyTypeDate = 3,

        msoPropertyTypeFloat = 5,

        msoPropertyTypeNumber = 1,

        msoPropertyTypeString = 4,
    }

    internal enum MsoMenuAnimation
    {

        msoMenuAnimationNone = 0,

        msoMenuAnimationRandom = 1,

        msoMenuAnimationUnfold = 2,

        msoMenuAnimationSlide = 3,
    }

    /// <summary>
    /// None is -1, outside the 0 to 5 range the other groups use, so code that indexes by group
    /// must exclude it.
    /// </summary>
    internal enum MsoOLEMenuGroup
    {

        msoOLEMenuGroupContainer = 2,

        msoOLEMenuGroupEdit = 1,

        msoOLEMenuGroupFile = 0,

        msoOLEMenuGroupHelp = 5,

        msoOLEMenuGroupNone = -1,

        msoOLEMenuGroupObject = 3,

        msoOLEMenuGroupWindow = 4,
    }

    /// <summary>
    /// Unknown is 0, so a field of this type that was never assigned reads as Unknown.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public enum OfficeColorScheme
    {

        Unknown = 0,

        Blue = 1,

        Silver = 2,

        Black = 3,
    }

    /// <summary>
    /// Handler signature for a color-scheme change, carrying the sender and the new scheme.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void OfficeColorSchemeChanged_EventHandler(object sender, ObroVik.MSO.OfficeColorScheme theme);

    /// <summary>
    /// Slow is 0 and is therefore the default for an unassigned value.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public enum OutlookShutdownBehavior
    {

        Slow = 0,

        Fast = 1,
    }

    /// <summary>
    /// DispId 0 on Handle together with DefaultMember makes Handle the default member of the
    /// interface. ComConversionLoss marks that some type information was not carried into this
    /// definition.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Reflection.DefaultMemberAttribute("Handle")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.GuidAttribute("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
    [System.Runtime.InteropServices.ComConversionLossAttribute()]
    public interface Picture
    {
        /// <summary>
        /// The handle is a 32-bit int aliased to OLE_HANDLE.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")]
        int Handle
        {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            get;
        }

        /// <summary>
        /// hPal is the only read-write property here; the others expose only a getter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")]
        int hPal
        {
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            set;
        }

        [System.Runtime.InteropServices.DispIdAttribute(3)]
        short Type
        {
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            get;
        }

        /// <summary>
        /// Width and Height are HIMETRIC sizes, in hundredths of a millimetre, not pixels.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_XSIZE_HIMETRIC")]
        int Width
        {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_YSIZE_HIMETRIC")]
        int Height
        {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            get;
        }

        /// <summary>
        /// Destination position and size are plain ints, while the source rectangle is in HIMETRIC
        /// units per its aliases. `prcWBounds` is passed through as a raw pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.InteropServices.PreserveSigAttribute()]
        void Render(int hdc, int x, int y, int cx, int cy, [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_XPOS_HIMETRIC")] int xSrc, [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_YPOS_HIMETRIC")] int ySrc, [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_XSIZE_HIMETRIC")] int cxSrc, [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_YSIZE_HIMETRIC")] int cySrc, System.IntPtr prcWBounds);
    }

    /// <summary>
    /// Takes an int index and an unmanaged function pointer and returns an int.
    /// </summary>
    internal delegate int SetJumpAddressDelegate(int index, System.IntPtr lpFunc);

    /// <summary>
    /// IDispatch interface whose members are invoked by the DispIds given on them.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("000630FF-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public interface SolutionsModule
    {
        [System.Runtime.InteropServices.DispIdAttribute(61440)]
        void Application([System.Runtime.InteropServices.OutAttribute()] object Application);

        [System.Runtime.InteropServices.DispIdAttribute(61450)]
        void Class([System.Runtime.InteropServices.OutAttribute()] int Class);

        [System.Runtime.InteropServices.DispIdAttribute(61451)]
        void Session([System.Runtime.InteropServices.OutAttribute()] object Session);

        [System.Runtime.InteropServices.DispIdAttribute(61441)]
        void Parent([System.Runtime.InteropServices.OutAttribute()] object Parent);

        [System.Runtime.InteropServices.DispIdAttribute(64441)]
        void NavigationModuleType([System.Runtime.InteropServices.OutAttribute()] int NavigationModuleType);

        [System.Runtime.InteropServices.DispIdAttribute(8450)]
        void Name([System.Runtime.InteropServices.OutAttribute()] string Name);

        /// <summary>
        /// Position and Visible pass their value in only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(64442)]
        void Position([System.Runtime.InteropServices.InAttribute()] int Position);

        [System.Runtime.InteropServices.DispIdAttribute(64443)]
        void Visible([System.Runtime.InteropServices.InAttribute()] bool Visible);

        /// <summary>
        /// Passes a solution object and an int scope in; nothing is returned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(64574)]
        void AddSolution([System.Runtime.InteropServices.InAttribute()] object Solution, [System.Runtime.InteropServices.InAttribute()] int Scope);
    }

    /// <summary>
    /// Explicit layout places a one-byte Length at offset 0 and a 255-byte Data buffer at offset 1,
    /// for 256 bytes in all. Because Length is a byte, it can count at most 255, which matches the
    /// buffer size. For example, a 5-byte string sets Length to 5 and fills Data's first 5 bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Explicit)]
    internal struct XlString
    {

        [System.Runtime.InteropServices.FieldOffsetAttribute(0)]
        public byte Length;

        [System.Runtime.InteropServices.FieldOffsetAttribute(1)]
        public XlString.FixedBuffer Data;

        /// <summary>
        /// The struct is sized to 255 bytes while naming a single field. UnsafeValueType marks it
        /// as holding unmanaged data.
        /// </summary>
        [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Size=255)]
        [System.Runtime.CompilerServices.UnsafeValueType()]
        public struct FixedBuffer
        {

            /// <summary>
            /// Names only the first byte of the buffer; the other 254 are reached by offset from
            /// its address.
            /// </summary>
            public byte FixedElementField;
        }
    }

    /// <summary>
    /// Click handler that receives the control and a `CancelDefault` flag marshaled both in and
    /// out, so the handler's value returns to the command bar.
    /// </summary>
    internal delegate void _CommandBarButtonEvents_ClickEventHandler([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ICommandBarButton Ctrl, [System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.OutAttribute()] ref bool CancelDefault);

    /// <summary>
    /// Change handler that receives the combo box as a COM interface pointer.
    /// </summary>
    internal delegate void _CommandBarComboBoxEvents_ChangeEventHandler([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ICommandBarComboBox Ctrl);

    /// <summary>
    /// Update notification with no arguments.
    /// </summary>
    internal delegate void _CommandBarsEvents_OnUpdateEventHandler();

    /// <summary>
    /// Event sink for custom task pane state changes, bound through IDispatch by DispIds 1 and 2.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.GuidAttribute("000C033C-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    internal interface _CustomTaskPaneEvents
    {
        /// <summary>
        /// Each handler receives the pane instance whose state changed, passed in as a COM
        /// interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.PreserveSigAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void VisibleStateChange([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ObroVik.MSO.CustomTaskPane CustomTaskPaneInst);

        [System.Runtime.InteropServices.PreserveSigAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void DockPositionStateChange([System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ObroVik.MSO.CustomTaskPane CustomTaskPaneInst);
    }
}
