/*
 * Declares managed views of COM interfaces so the add-in can drive a command-bar popup and a
 * document property collection, call the type-info slot of IDispatch, and work with a
 * document-inspector contract. None of these types has a managed body: the runtime builds each COM
 * call from its declaration. The two dispatch-only interfaces are called through IDispatch::Invoke
 * by DispId. The two IUnknown-based interfaces are called through fixed vtable slots taken from
 * declaration order. Object parameters marked Struct travel as VARIANTs and string parameters as
 * BSTRs, and the popup links out to the ICommandBar, ICommandBarControl and ICommandBarControls
 * types.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// This is a dispatch-only interface, so each call goes through IDispatch by its DispId. The
	/// ids, not the member order, must match the host object, and a property's getter and setter
	/// share one id.
	/// </summary>
	[ComImport, Guid("000C030A-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  internal interface ICommandBarPopup
  {
    /// <summary>
    /// The acc* members take their child selector, varChild, as a VARIANT, so an integer or an
    /// object can be passed without conversion.
    /// </summary>
    [DispId(-5000)]
    object accParent { [DispId(-5000)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

    [DispId(-5001)]
    int accChildCount { [DispId(-5001)] get; }

    [DispId(-5002)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object get_accChild([MarshalAs(UnmanagedType.Struct), In] object varChild);

    [DispId(-5003)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accName([MarshalAs(UnmanagedType.Struct), In] object varChild);

    /// <summary>
    /// get_accName and set_accName are declared as two plain methods that share one DispId, so the
    /// name is read and written through the same dispatch member.
    /// </summary>
    [DispId(-5003)]
    void set_accName(
      [MarshalAs(UnmanagedType.Struct), In] object varChild,
      [MarshalAs(UnmanagedType.BStr), In] string value);

    [DispId(-5004)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accValue([MarshalAs(UnmanagedType.Struct), In] object varChild);

    [DispId(-5004)]
    void set_accValue(
      [MarshalAs(UnmanagedType.Struct), In] object varChild,
      [MarshalAs(UnmanagedType.BStr), In] string value);

    [DispId(-5005)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accDescription([MarshalAs(UnmanagedType.Struct), In] object varChild);

    [DispId(-5006)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object get_accRole([MarshalAs(UnmanagedType.Struct), In] object varChild);

    [DispId(-5007)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object get_accState([MarshalAs(UnmanagedType.Struct), In] object varChild);

    [DispId(-5008)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accHelp([MarshalAs(UnmanagedType.Struct), In] object varChild);

    /// <summary>
    /// The help context comes back as the int result while the help file path is written back
    /// through the ref string, so the caller reads both after one call.
    /// </summary>
    [DispId(-5009)]
    int get_accHelpTopic(
      [MarshalAs(UnmanagedType.BStr)] ref string pszHelpFile,
      [MarshalAs(UnmanagedType.Struct), In] object varChild);

    [DispId(-5010)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accKeyboardShortcut([MarshalAs(UnmanagedType.Struct), In] object varChild);

    [DispId(-5011)]
    object accFocus { [DispId(-5011)] [return: MarshalAs(UnmanagedType.Struct)] get; }

    [DispId(-5012)]
    object accSelection { [DispId(-5012)] [return: MarshalAs(UnmanagedType.Struct)] get; }

    [DispId(-5013)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string accDefaultAction(
      [MarshalAs(UnmanagedType.Struct), In] object varChild);

    [DispId(-5014)]
    void accSelect(
      [In] int flagsSelect,
      [MarshalAs(UnmanagedType.Struct), In, Optional] object varChild);

    /// <summary>
    /// The four out parameters receive the position and size in left, top, width, height order.
    /// varChild is optional and may be left out.
    /// </summary>
    [DispId(-5015)]
    void accLocation(out int pxLeft,
      out int pyTop,
      out int pcxWidth,
      out int pcyHeight,
      [MarshalAs(UnmanagedType.Struct), In, Optional] object varChild);

    [return: MarshalAs(UnmanagedType.Struct)]
    [DispId(-5016)]
    object accNavigate(
      [In] int navDir,
      [MarshalAs(UnmanagedType.Struct), In, Optional] object varStart);

    [return: MarshalAs(UnmanagedType.Struct)]
    [DispId(-5017)]
    object accHitTest([In] int xLeft, [In] int yTop);

    [DispId(-5018)]
    void accDoDefaultAction(
      [MarshalAs(UnmanagedType.Struct), In, Optional] object varChild);

    [DispId(1610809344)]
    object Application { [DispId(1610809344)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

    [DispId(1610809345)]
    int Creator { [DispId(1610809345)] get; }

    [DispId(1610874880)]
    bool BeginGroup { [DispId(1610874880)] set; [DispId(1610874880)] get; }

    [DispId(1610874882)]
    bool BuiltIn { [DispId(1610874882)] get; }

    [DispId(1610874883)]
    string Caption { [DispId(1610874883)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1610874883)] set; }

    [DispId(1610874885)]
    object Control { [DispId(1610874885)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

    /// <summary>
    /// Copy and Move return the general ICommandBarControl view, not ICommandBarPopup, so reaching
    /// popup-only members such as Controls on the result needs a cast.
    /// </summary>
    [DispId(1610874886)]
    [return: MarshalAs(UnmanagedType.Interface)]
    ICommandBarControl Copy(
      [MarshalAs(UnmanagedType.Struct), In, Optional] object Bar,
      [MarshalAs(UnmanagedType.Struct), In, Optional] object Before);

    /// <summary>
    /// Temporary is optional and is passed as a VARIANT when supplied.
    /// </summary>
    [DispId(1610874887)]
    void Delete(
      [MarshalAs(UnmanagedType.Struct), In, Optional] object Temporary);

    [DispId(1610874888)]
    string DescriptionText { [DispId(1610874888)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1610874888)] set; }

    [DispId(1610874890)]
    bool Enabled { [DispId(1610874890)] get; [DispId(1610874890)] set; }

    [DispId(1610874892)]
    void Execute();

    [DispId(1610874893)]
    int Height { [DispId(1610874893)] get; [DispId(1610874893)] set; }

    [DispId(1610874895)]
    int HelpContextId { [DispId(1610874895)] get; [DispId(1610874895)] set; }

    [DispId(1610874897)]
    string HelpFile { [DispId(1610874897)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1610874897)] set; }

    [DispId(1610874899)]
    int Id { [DispId(1610874899)] get; }

    [DispId(1610874900)]
    int Index { [DispId(1610874900)] get; }

    [DispId(1610874901)]
    int InstanceId { [DispId(1610874901)] get; }

    [DispId(1610874902)]
    [return: MarshalAs(UnmanagedType.Interface)]
    ICommandBarControl Move(
      [MarshalAs(UnmanagedType.Struct), In, Optional] object Bar,
      [MarshalAs(UnmanagedType.Struct), In, Optional] object Before);

    [DispId(1610874903)]
    int Left { [DispId(1610874903)] get; }

    [DispId(1610874904)]
    MsoControlOLEUsage OLEUsage { [DispId(1610874904)] get; [DispId(1610874904)] set; }

    [DispId(1610874906)]
    string OnAction { [DispId(1610874906)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1610874906)] set; }

    [DispId(1610874908)]
    ICommandBar Parent { [DispId(1610874908)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    [DispId(1610874909)]
    string Parameter { [DispId(1610874909)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1610874909)] set; }

    [DispId(1610874911)]
    int Priority { [DispId(1610874911)] get; [DispId(1610874911)] set; }

    [DispId(1610874913)]
    void Reset();

    [DispId(1610874914)]
    void SetFocus();

    [DispId(1610874915)]
    string Tag { [DispId(1610874915)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1610874915)] set; }

    [DispId(1610874917)]
    string TooltipText { [DispId(1610874917)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1610874917)] set; }

    [DispId(1610874919)]
    int Top { [DispId(1610874919)] get; }

    [DispId(1610874920)]
    MsoControlType Type { [DispId(1610874920)] get; }

    [DispId(1610874921)]
    bool Visible { [DispId(1610874921)] get; [DispId(1610874921)] set; }

    [DispId(1610874923)]
    int Width { [DispId(1610874923)] get; [DispId(1610874923)] set; }

    [DispId(1610874925)]
    bool IsPriorityDropped { [DispId(1610874925)] get; }

    [DispId(1610874926)]
    void Reserved1();

    [DispId(1610874927)]
    void Reserved2();

    [DispId(1610874928)]
    void Reserved3();

    [DispId(1610874929)]
    void Reserved4();

    [DispId(1610874930)]
    void Reserved5();

    [DispId(1610874931)]
    void Reserved6();

    [DispId(1610874932)]
    void Reserved7();

    [DispId(1610940416)]
    ICommandBar CommandBar { [DispId(1610940416)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    /// <summary>
    /// Controls returns the ICommandBarControls collection of items held under this popup.
    /// </summary>
    [DispId(1610940417)]
    ICommandBarControls Controls { [DispId(1610940417)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    [DispId(1610940418)]
    MsoOLEMenuGroup OLEMenuGroup { [DispId(1610940418)] get; [DispId(1610940418)] set; }
  }
    
	/// <summary>
	/// This interface is IUnknown-based, so the runtime calls its members by vtable slot in
	/// declaration order after the three IUnknown methods. Reordering members would send calls to
	/// the wrong slot.
	/// </summary>
	[ComImport]
	[Guid("00020400-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IDispatch
	{
		/// <summary>
		/// Fills the first IDispatch slot, GetTypeInfoCount, so that GetTypeInfo lands in the
		/// second slot. Removing or moving it would make GetTypeInfo call the wrong method.
		/// </summary>
		void Reserved();
		/// <summary>
		/// PreserveSig returns the raw HRESULT instead of throwing, so callers must check it for a
		/// negative value before trusting typeInfo. The custom marshaler turns the returned
		/// ITypeInfo into a managed Type.
		/// </summary>
		[PreserveSig]
		int GetTypeInfo([In] uint nInfo, [In] int lcid, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.TypeToTypeInfoMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), Out] out Type typeInfo);
	}

	/// <summary>
	/// This interface is also vtable-bound, so GetInfo, Inspect and Fix must stay in this order.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000CD706-0000-0000-C000-000000000046"), ComVisible(false)]
	internal interface IDocumentInspector
	{
		/// <summary>
		/// Both strings are passed by ref as BSTRs, so the implementer writes back a name and a
		/// description for the caller to read.
		/// </summary>
		void GetInfo([MarshalAs(UnmanagedType.BStr)] ref string Name, [MarshalAs(UnmanagedType.BStr)] ref string Desc);

		/// <summary>
		/// The document arrives as an IDispatch object. Status, Result and Action are all in/out,
		/// so one call reports the status, a result text and an action text.
		/// </summary>
		void Inspect([MarshalAs(UnmanagedType.IDispatch), In] object Doc, ref ADXDocInspectorStatus Status, [MarshalAs(UnmanagedType.BStr)] ref string Result, [MarshalAs(UnmanagedType.BStr)] ref string Action);

		/// <summary>
		/// Fix receives the same document plus a window handle passed as an int. It reports back
		/// through Status and Result, the same pair Inspect uses.
		/// </summary>
		void Fix([MarshalAs(UnmanagedType.IDispatch), In] object Doc, [In] int Hwnd, ref ADXDocInspectorStatus Status, [MarshalAs(UnmanagedType.BStr)] ref string Result);
	}

  /// <summary>
  /// This is dispatch-only like the popup interface, so DispIds drive the calls. Add carries no
  /// DispId, so it is bound by its name.
  /// </summary>
  [ComImport]
  [Guid("2DF8D04D-5BFA-101B-BDE5-00AA0044DE52")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  internal interface IDocumentProperties
  {
    [DispId(1)]
    object Parent { [MethodImpl(MethodImplOptions.PreserveSig), DispId(1)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

    /// <summary>
    /// DispId 0 makes this the default member, and Index travels as a VARIANT. LCIDConversion(1)
    /// has the runtime insert the caller's locale id as the argument after Index.
    /// </summary>
    [DispId(0)]
    IDocumentProperty this[object Index] { [LCIDConversion(1), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    [DispId(4)]
    int Count { [DispId(4)] get; }

    /// <summary>
    /// LCIDConversion(5) appends the locale id after the five declared arguments. Type, Value and
    /// LinkSource are optional VARIANTs and may be left out.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [LCIDConversion(5)]
    IDocumentProperty Add([In, MarshalAs(UnmanagedType.BStr)] string Name,
      [In] bool LinkToContent,
      [In, Optional, MarshalAs(UnmanagedType.Struct)] object Type,
      [In, Optional, MarshalAs(UnmanagedType.Struct)] object Value,
      [In, Optional, MarshalAs(UnmanagedType.Struct)] object LinkSource);

    /// <summary>
    /// The custom marshaler wraps the returned COM enumerator as a managed IEnumerator, so the
    /// collection can be walked element by element. DispId -4 is the standard new-enumerator id.
    /// </summary>
    [DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    IEnumerator GetEnumerator();

    [DispId(1610743813)]
    object Application { [DispId(1610743813)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

    [DispId(1610743814)]
    int Creator { [DispId(1610743814)] get; }
  }
}
