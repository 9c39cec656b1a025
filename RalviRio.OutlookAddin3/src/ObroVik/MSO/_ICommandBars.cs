/*
 * Binds to the host's command-bars collection through late-bound IDispatch calls, reaching each
 * member by its DispId, so the DispIds must match the host's own. Through it a caller can list,
 * look up, add and enumerate command bars and controls, and read or set display options held on
 * the collection rather than on any one bar. Bars and controls come back as ICommandBar and
 * ICommandBarControl interface pointers, while Application and Parent come back as untyped
 * IDispatch objects.
 */
namespace ObroVik.MSO
{
    /// <summary>
    /// InterfaceIsIDispatch sends every call through IDispatch.Invoke, so member order here does
    /// not matter, but changing any DispId breaks that call. ComImport means the runtime supplies
    /// no managed implementation.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("000C0302-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.ComImport]
    internal interface _ICommandBars
    {
        /// <summary>
        /// Application is returned as IDispatch, so callers reach the host application late-bound
        /// or by casting.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610743808)]
        object Application
        {
            [System.Runtime.InteropServices.DispId(1610743808)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }

        [System.Runtime.InteropServices.DispId(1610743809)]
        int Creator
        {
            [System.Runtime.InteropServices.DispId(1610743809)]
            get;
        }

        [System.Runtime.InteropServices.DispId(1610809344)]
        ICommandBarControl ActionControl
        {
            [System.Runtime.InteropServices.DispId(1610809344)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// ActiveMenuBar, like ActionControl above, is marshaled as an interface pointer, so
        /// callers get a typed ICommandBar directly.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809345)]
        ICommandBar ActiveMenuBar
        {
            [System.Runtime.InteropServices.DispId(1610809345)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Every argument is an optional object marshaled as a VARIANT, so a caller can supply any
        /// subset. The new bar comes back as an ICommandBar interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809346)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ICommandBar Add([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Name, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Position, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MenuBar, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Temporary);

        /// <summary>
        /// Count pairs with the DispId 0 indexer below. Index is an object sent as a VARIANT, so
        /// the host decides which index kinds it accepts.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809347)]
        int Count
        {
            [System.Runtime.InteropServices.DispId(1610809347)]
            get;
        }

        /// <summary>
        /// Each read-write property uses one DispId for both its getter and its setter, because
        /// IDispatch tells get from put by call flags. The next property's DispId then skips one
        /// number, for example 1610809348 here and 1610809350 below.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809348)]
        bool DisplayTooltips
        {
            [System.Runtime.InteropServices.DispId(1610809348)]
            get;
            [System.Runtime.InteropServices.DispId(1610809348)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809350)]
        bool DisplayKeysInTooltips
        {
            [System.Runtime.InteropServices.DispId(1610809350)]
            get;
            [System.Runtime.InteropServices.DispId(1610809350)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        /// <summary>
        /// FindControl and FindControls take the same four optional VARIANT criteria: Type, Id, Tag
        /// and Visible. FindControl returns one control, and FindControls returns an
        /// ICommandBarControls collection.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809352)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ICommandBarControl FindControl([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Type, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Id, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Tag, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Visible);

        /// <summary>
        /// DispId 0 is the IDispatch default member, so a plain item lookup on the collection
        /// resolves to this indexer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        ICommandBar this[object Index]
        {
            [System.Runtime.InteropServices.DispId(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// LargeButtons, DisplayFonts and AdaptiveMenus follow the same pattern: a bool read and
        /// written on the collection rather than on a single bar.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809354)]
        bool LargeButtons
        {
            [System.Runtime.InteropServices.DispId(1610809354)]
            get;
            [System.Runtime.InteropServices.DispId(1610809354)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        /// <summary>
        /// MenuAnimationStyle crosses COM as the integer value of the MsoMenuAnimation enum.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809356)]
        MsoMenuAnimation MenuAnimationStyle
        {
            [System.Runtime.InteropServices.DispId(1610809356)]
            get;
            [System.Runtime.InteropServices.DispId(1610809356)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        /// <summary>
        /// DispId -4 is the standard new-enum member. The host returns an IEnumVARIANT, and the
        /// custom marshaler wraps it as an IEnumerator so foreach works over the bars.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Parent, like Application, comes back untyped as IDispatch.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809359)]
        object Parent
        {
            [System.Runtime.InteropServices.DispId(1610809359)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }

        [System.Runtime.InteropServices.DispId(1610809360)]
        void ReleaseFocus();

        /// <summary>
        /// IdsString and TmcGetName each return an int and write a string back through the ref
        /// parameter, which is marshaled in and out as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809361)]
        int IdsString(int ids, ref string pbstrName);

        [System.Runtime.InteropServices.DispId(1610809362)]
        int TmcGetName(int tmc, ref string pbstrName);

        [System.Runtime.InteropServices.DispId(1610809363)]
        bool AdaptiveMenus
        {
            [System.Runtime.InteropServices.DispId(1610809363)]
            get;
            [System.Runtime.InteropServices.DispId(1610809363)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809365)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ICommandBarControls FindControls([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Type, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Id, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Tag, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Visible);

        /// <summary>
        /// AddEx takes Add's optional arguments with TbidOrName in place of Name, plus a fifth
        /// argument, TbtrProtection.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809366)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ICommandBar AddEx([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object TbidOrName, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Position, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MenuBar, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Temporary, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object TbtrProtection);

        [System.Runtime.InteropServices.DispId(1610809367)]
        bool DisplayFonts
        {
            [System.Runtime.InteropServices.DispId(1610809367)]
            get;
            [System.Runtime.InteropServices.DispId(1610809367)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        /// <summary>
        /// DisableCustomize and DisableAskAQuestionDropdown are collection-level bools that use the
        /// same shared-DispId getter and setter pattern.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1610809369)]
        bool DisableCustomize
        {
            [System.Runtime.InteropServices.DispId(1610809369)]
            get;
            [System.Runtime.InteropServices.DispId(1610809369)]
            [param: System.Runtime.InteropServices.In]
            set;
        }

        [System.Runtime.InteropServices.DispId(1610809371)]
        bool DisableAskAQuestionDropdown
        {
            [System.Runtime.InteropServices.DispId(1610809371)]
            get;
            [System.Runtime.InteropServices.DispId(1610809371)]
            [param: System.Runtime.InteropServices.In]
            set;
        }
    }
}
