/*
 * Declares the Outlook Application COM interface, used to reach the session, explorers, inspectors
 * and add-ins, to create items and to quit. No InterfaceType is given, so the default dual type
 * applies and calls go through the vtable. The order of members here therefore fixes each slot.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  /// <summary>
  /// Declaration order must match the COM vtable, and the split into two property groups and two
  /// method groups follows that order. Moving, adding or removing a member would shift every later
  /// slot and make calls reach the wrong member.
  /// </summary>
  [ComImport]
  [Guid("00063001-0000-0000-C000-000000000046")]
  internal interface IOutlookApp
  {
    // Properties:
    [DispId(61440)]
    object Application { [DispId(61440)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(61450)]
    int Class { [DispId(61450)] get; }
    [DispId(61451)]
    object Session { [DispId(61451)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(61441)]
    object Parent { [DispId(61441)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    [DispId(276)]
    object Assistant { [DispId(276)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(12289)]
    string Name { [DispId(12289)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(278)]
    string Version { [DispId(278)] [return: MarshalAs(UnmanagedType.BStr)] get; }

    // Methods:
    [DispId(273)]
    [return: MarshalAs(UnmanagedType.Interface)]
    object ActiveExplorer();

    [DispId(274)]
    [return: MarshalAs(UnmanagedType.Interface)]
    object ActiveInspector();

    /// <summary>
    /// The item type is passed as a plain int, and the value chosen decides what kind of item comes
    /// back as an IDispatch object.
    /// </summary>
    [DispId(266)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object CreateItem([In] int ItemType);

    /// <summary>
    /// InFolder is optional and marshalled as a VARIANT, so a caller may leave it out.
    /// </summary>
    [DispId(267)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object CreateItemFromTemplate(
      [In, MarshalAs(UnmanagedType.BStr)] string TemplatePath,
      [In, Optional, MarshalAs(UnmanagedType.Struct)] object InFolder);

    [DispId(277)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object CreateObject([In, MarshalAs(UnmanagedType.BStr)] string ObjectName);

    /// <summary>
    /// Returns the namespace whose type is named by the string, as an untyped COM object.
    /// </summary>
    [DispId(272)]
    [return: MarshalAs(UnmanagedType.Interface)]
    object GetNamespace([In, MarshalAs(UnmanagedType.BStr)] string Type);

    [DispId(275)]
    void Quit();

    // Properties:
    [DispId(280)]
    object COMAddIns { [DispId(280)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(281)]
    object Explorers { [DispId(281)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(282)]
    object Inspectors { [DispId(282)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(283)]
    object LanguageSettings { [DispId(283)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(284)]
    string ProductCode { [DispId(284)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(285)]
    object AnswerWizard { [DispId(285)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(286)]
    object FeatureInstall { [DispId(286)] get; [DispId(286)] [param: In] set; }

    // Methods:
    [DispId(287)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object ActiveWindow();
  }
}
