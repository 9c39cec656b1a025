/*
 * Declares three COM interfaces through which managed code calls existing unmanaged objects: an
 * IUnknown-based assembly-name interface and two IDispatch-based interfaces, one for a COM add-in
 * and one for a command bar. Nothing here is implemented. ComImport together with Guid lets the
 * runtime cast a COM object to one of these types by its interface ID. Calls on the two dispatch
 * interfaces go through IDispatch, so each member's DispId picks what is invoked. The
 * assembly-name interface is called through its vtable instead.
 */
namespace ObroVik.MSO {
  using System;
  using System.Reflection;
  using System.Runtime.InteropServices;
  
  /// <summary>
  /// The runtime calls this interface through its vtable, so its methods must stay in exactly this
  /// order with these signatures. Inserting, removing or reordering a member would send calls to
  /// the wrong native slot.
  /// </summary>
  [ComImport()]
  [Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface IAssemblyName {
    /// <summary>
    /// With PreserveSig the native HRESULT comes back as the int result and is never turned into an
    /// exception, so every caller must check it itself.
    /// </summary>
    [PreserveSig()]
    int SetProperty(uint propertyId, System.IntPtr pvProperty, uint cbProperty);
    /// <summary>
    /// The pcbProperty byte count is passed in and also read back, and the data arrives only as a
    /// raw pointer in pvProperty, so the caller has to interpret that memory itself.
    /// </summary>
    [PreserveSig()]
    int GetProperty(uint propertyId, out System.IntPtr pvProperty, ref uint pcbProperty);
    /// <summary>
    /// This is the COM method of this name, kept at this vtable position. It is a separate member
    /// from the .NET finalizer of any managed object.
    /// </summary>
    [PreserveSig()]
    int Finalize();
    /// <summary>
    /// The caller supplies the StringBuilder as the buffer, and pccDisplayName carries its capacity
    /// in and a character count back out. A buffer that is too small shows up in the returned
    /// HRESULT rather than as an exception.
    /// </summary>
    [PreserveSig()]
    int GetDisplayName([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder szDisplayName, ref uint pccDisplayName, uint dwDisplayFlags);
    /// <summary>
    /// The native code binds the object here and hands the result back as a raw pointer in ppv. The
    /// caller owns that pointer and must convert or release it.
    /// </summary>
    [PreserveSig()]
    int BindToObject(ref System.Guid refIID, System.IntPtr pUnkSink, System.IntPtr pUnkContext, 
                     [MarshalAs(UnmanagedType.LPWStr)] string szCodeBase, long llFlags, System.IntPtr pvReserved, 
                     uint cbReserved, out System.IntPtr ppv);
    /// <summary>
    /// Same buffer pattern as GetDisplayName, except the length parameter comes first in the native
    /// order.
    /// </summary>
    [PreserveSig()]
    int GetName(ref uint lpcwBuffer, [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pwzName);
    /// <summary>
    /// The version is returned as two 32-bit halves, high and low, which the caller must combine
    /// itself.
    /// </summary>
    [PreserveSig()]
    int GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);
    /// <summary>
    /// The result is an HRESULT code rather than a bool, so equality has to be read from the
    /// returned value.
    /// </summary>
    [PreserveSig()]
    int IsEqual([MarshalAs(UnmanagedType.Interface)] IAssemblyName pName, uint dwCmpFlags);
    /// <summary>
    /// On success the out parameter receives a separate interface instance for the copy.
    /// </summary>
    [PreserveSig()]
    int Clone([MarshalAs(UnmanagedType.Interface)] out IAssemblyName pName);
  }

  /// <summary>
  /// DefaultMember names Description, which matches the DispId(0) member below, so a late-bound
  /// call with no member name reaches Description.
  /// </summary>
  [System.Reflection.DefaultMemberAttribute("Description")]
  [ComImport()]
  [Guid("000C033A-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  internal interface ICOMAddIn {
    
    /// <summary>
    /// Returned as IDispatch, so it can only be used late-bound unless the caller casts it to a
    /// known interface.
    /// </summary>
    [DispId(1610743808)]
    object Application {
      [DispId(1610743808)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }
    
    [DispId(1610743809)]
    int Creator {
      [DispId(1610743809)]
      get;
    }
    
    /// <summary>
    /// DispId 0 is the dispatch default member. Strings cross the boundary as BSTRs in both
    /// directions.
    /// </summary>
    [DispId(0)]
    string Description {
      [DispId(0)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(0)]
      [param: In()]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }
    
    [DispId(3)]
    string ProgId {
      [DispId(3)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }
    
    [DispId(4)]
    string Guid {
      [DispId(4)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }
    
    /// <summary>
    /// Unlike most members of this interface, Connect has a setter, so the add-in's connected state
    /// can be changed through it.
    /// </summary>
    [DispId(6)]
    bool Connect {
      [DispId(6)]
      get;
      [DispId(6)]
      [param: In()]
      set;
    }
    
    /// <summary>
    /// Marshalled as IDispatch both ways, so any object assigned here must be reachable through
    /// IDispatch.
    /// </summary>
    [DispId(7)]
    object Object {
      [DispId(7)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
      [DispId(7)]
      [param: In()]
      [param: MarshalAs(UnmanagedType.IDispatch)]
      set;
    }
    
    [DispId(8)]
    object Parent {
      [DispId(8)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }
  }

  /// <summary>
  /// Combines the accessibility members (acc*, negative DispIds) with the command bar's own
  /// properties. Because every call is dispatched by DispId, the order of declaration does not
  /// matter here.
  /// </summary>
  [Guid("000C0304-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [ComImport()]
  internal interface ICommandBar {
    
    /// <summary>
    /// The acc* members with a child argument are declared as get_/set_ methods, since a C#
    /// property cannot take a parameter. Each getter and setter pair shares one DispId.
    /// </summary>
    [DispId(-5000)]
    object accParent {
      [DispId(-5000)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }
    
    [DispId(-5001)]
    int accChildCount {
      [DispId(-5001)]
      get;
    }
    
    /// <summary>
    /// Every varChild argument is marshalled as a VARIANT, so any object value passed is wrapped
    /// before the call.
    /// </summary>
    [DispId(-5002)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object get_accChild([In()] [MarshalAs(UnmanagedType.Struct)] object varChild);
    
    [DispId(-5003)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accName([In()] [MarshalAs(UnmanagedType.Struct)] object varChild);
    
    /// <summary>
    /// Shares DispId -5003 with get_accName, which makes it the property-put half of the same
    /// dispatch member.
    /// </summary>
    [DispId(-5003)]
    void set_accName([In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object varChild, 
                      [In()] [MarshalAs(UnmanagedType.BStr)] [Optional()] string pszName);
    
    [DispId(-5004)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accValue([In()] [MarshalAs(UnmanagedType.Struct)] object varChild);
    
    [DispId(-5004)]
    void set_accValue([In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object varChild, 
                       [In()] [MarshalAs(UnmanagedType.BStr)] [Optional()] string pszValue);
    
    [DispId(-5005)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accDescription([In()] [MarshalAs(UnmanagedType.Struct)] object varChild);
    
    [DispId(-5006)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object get_accRole([In()] [MarshalAs(UnmanagedType.Struct)] object varChild);
    
    [DispId(-5007)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object get_accState([In()] [MarshalAs(UnmanagedType.Struct)] object varChild);
    
    [DispId(-5008)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accHelp([In()] [MarshalAs(UnmanagedType.Struct)] object varChild);
    
    /// <summary>
    /// The help file name comes back through the ref BSTR parameter, while the int return value
    /// carries the help topic.
    /// </summary>
    [DispId(-5009)]
    int get_accHelpTopic([MarshalAs(UnmanagedType.BStr)] ref string pszHelpFile, 
                          [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object varChild);
    
    [DispId(-5010)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accKeyboardShortcut([In()] [MarshalAs(UnmanagedType.Struct)] object varChild);
    
    [DispId(-5011)]
    object accFocus {
      [DispId(-5011)]
      [return: MarshalAs(UnmanagedType.Struct)]
      get;
    }
    
    [DispId(-5012)]
    object accSelection {
      [DispId(-5012)]
      [return: MarshalAs(UnmanagedType.Struct)]
      get;
    }
    
    [DispId(-5013)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_accDefaultAction([In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object varChild);
    
    [DispId(-5014)]
    void accSelect([In()] int flagsSelect, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object varChild);
    
    /// <summary>
    /// The four out values receive the location, and the varChild argument comes last, as in the
    /// native parameter order.
    /// </summary>
    [DispId(-5015)]
    void accLocation(out int pxLeft, out int pyTop, out int pcxWidth, out int pcyHeight, 
                      [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object varChild);
    
    [DispId(-5016)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object accNavigate([In()] int navDir, [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object varStart);
    
    [DispId(-5017)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object accHitTest([In()] int xLeft, [In()] int yTop);
    
    [DispId(-5018)]
    void accDoDefaultAction([In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object varChild);
    
    /// <summary>
    /// Typed as object and marshalled as IDispatch, the same way as the add-in's Application
    /// property.
    /// </summary>
    [DispId(1610809344)]
    object Application {
      [DispId(1610809344)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }
    
    [DispId(1610809345)]
    int Creator {
      [DispId(1610809345)]
      get;
    }
    
    [DispId(1610874880)]
    bool BuiltIn {
      [DispId(1610874880)]
      get;
    }
    
    [DispId(1610874881)]
    string Context {
      [DispId(1610874881)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(1610874881)]
      [param: In()]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }
    
    /// <summary>
    /// Returned through a typed interface rather than IDispatch, so callers can use the controls
    /// collection without late binding.
    /// </summary>
    [DispId(1610874883)]
    ICommandBarControls Controls {
      [DispId(1610874883)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }
    
    [DispId(1610874884)]
    void Delete();
    
    [DispId(1610874885)]
    bool Enabled {
      [DispId(1610874885)]
      get;
      [DispId(1610874885)]
      [param: In()]
      set;
    }
    
    /// <summary>
    /// Each of the five criteria is a VARIANT. The attributes mark them as optional, so the native
    /// side can treat them as independent filters.
    /// </summary>
    [DispId(1610874887)]
    [return: MarshalAs(UnmanagedType.Interface)]
    ICommandBarControl FindControl([In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object Type, 
                                    [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object Id, 
                                    [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object Tag, 
                                    [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object Visible, 
                                    [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object Recursive);
    
    [DispId(1610874888)]
    int Height {
      [DispId(1610874888)]
      get;
      [DispId(1610874888)]
      [param: In()]
      set;
    }
    
    [DispId(1610874890)]
    int Index {
      [DispId(1610874890)]
      get;
    }
    
    [DispId(1610874891)]
    int InstanceId {
      [DispId(1610874891)]
      get;
    }
    
    [DispId(1610874892)]
    int Left {
      [DispId(1610874892)]
      get;
      [DispId(1610874892)]
      [param: In()]
      set;
    }
    
    [DispId(1610874894)]
    string Name {
      [DispId(1610874894)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(1610874894)]
      [param: In()]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }
    
    [DispId(1610874896)]
    string NameLocal {
      [DispId(1610874896)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(1610874896)]
      [param: In()]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }
    
    [DispId(1610874898)]
    object Parent {
      [DispId(1610874898)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }
    
    /// <summary>
    /// Position, Protection and Type are exposed as the enum types shown. Each value passes through
    /// dispatch as that enum's underlying numeric value.
    /// </summary>
    [DispId(1610874899)]
    ADXMsoBarPosition Position {
      [DispId(1610874899)]
      get;
      [DispId(1610874899)]
      [param: In()]
      set;
    }
    
    [DispId(1610874901)]
    int RowIndex {
      [DispId(1610874901)]
      get;
      [DispId(1610874901)]
      [param: In()]
      set;
    }
    
    [DispId(1610874903)]
    ADXMsoBarProtection Protection {
      [DispId(1610874903)]
      get;
      [DispId(1610874903)]
      [param: In()]
      set;
    }
    
    [DispId(1610874905)]
    void Reset();
    
    /// <summary>
    /// The x and y coordinates are optional VARIANTs, so the popup can be shown without giving a
    /// position.
    /// </summary>
    [DispId(1610874906)]
    void ShowPopup([In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object x, 
                    [In()] [MarshalAs(UnmanagedType.Struct)] [Optional()] object y);
    
    [DispId(1610874907)]
    int Top {
      [DispId(1610874907)]
      get;
      [DispId(1610874907)]
      [param: In()]
      set;
    }
    
    [DispId(1610874909)]
    ADXMsoBarType Type {
      [DispId(1610874909)]
      get;
    }
    
    [DispId(1610874910)]
    bool Visible {
      [DispId(1610874910)]
      get;
      [DispId(1610874910)]
      [param: In()]
      set;
    }
    
    [DispId(1610874912)]
    int Width {
      [DispId(1610874912)]
      get;
      [DispId(1610874912)]
      [param: In()]
      set;
    }
    
    [DispId(1610874914)]
    bool AdaptiveMenu {
      [DispId(1610874914)]
      get;
      [DispId(1610874914)]
      [param: In()]
      set;
    }
    
    /// <summary>
    /// Read-only here, like Index, InstanceId, BuiltIn and Type. Only members declared with a
    /// setter can be assigned.
    /// </summary>
    [DispId(1610874916)]
    int Id {
      [DispId(1610874916)]
      get;
    }
  }
}
