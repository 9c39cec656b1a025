using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO {
  #region IPicture
  /// <summary>
  /// 2.7 interface - IPicture
  /// </summary>
  [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComConversionLoss, Guid("7BF80980-BF32-101A-8BBB-00AA00300CAB")]
  public interface IPicture {
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1610678272), ComAliasName("stdole.OLE_HANDLE")]
    int Handle { [return: ComAliasName("stdole.OLE_HANDLE")] get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1610678273), ComAliasName("stdole.OLE_HANDLE")]
    int hPal { [return: ComAliasName("stdole.OLE_HANDLE")] get; [param: In, ComAliasName("stdole.OLE_HANDLE")] set; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1610678274)]
    short Type { get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1610678275), ComAliasName("stdole.OLE_XSIZE_HIMETRIC")]
    int Width { [return: ComAliasName("stdole.OLE_XSIZE_HIMETRIC")] get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1610678276), ComAliasName("stdole.OLE_YSIZE_HIMETRIC")]
    int Height { [return: ComAliasName("stdole.OLE_YSIZE_HIMETRIC")] get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    void Render([In] int hdc, [In] int x, [In] int y, [In] int cx, [In] int cy, [In, ComAliasName("stdole.OLE_XPOS_HIMETRIC")] int xSrc, [In, ComAliasName("stdole.OLE_YPOS_HIMETRIC")] int ySrc, [In, ComAliasName("stdole.OLE_XSIZE_HIMETRIC")] int cxSrc, [In, ComAliasName("stdole.OLE_YSIZE_HIMETRIC")] int cySrc, [In] IntPtr prcWBounds);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1610678279)]
    int CurDC { get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    void SelectPicture([In] int hdcIn, out int phdcOut, [ComAliasName("stdole.OLE_HANDLE"), Out] out int phbmpOut);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1610678281)]
    bool KeepOriginalFormat { get; [param: In] set; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    void PictureChanged();
    /// <summary>
    /// 2.7 method
    /// </summary>
    void SaveAsFile([In] IntPtr pstm, [In] bool fSaveMemCopy, out int pcbSize);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1610678285)]
    int Attributes { get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    void SetHdc([In, ComAliasName("stdole.OLE_HANDLE")] int hdc);
  }
  #endregion

  #region IPictureDisp
  /// <summary>
  /// 2.7 disp interface - IPictureDisp
  /// </summary>
  [ComImport, Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), DefaultMember("Handle"), ComConversionLoss]
  public interface IPictureDisp {
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(0), ComAliasName("stdole.OLE_HANDLE")]
    int Handle { [DispId(0)] get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2), ComAliasName("stdole.OLE_HANDLE")]
    int hPal { [DispId(2)] get; [DispId(2)] set; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(3)]
    short Type { [DispId(3)] get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(4), ComAliasName("stdole.OLE_XSIZE_HIMETRIC")]
    int Width { [DispId(4)] get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(5), ComAliasName("stdole.OLE_YSIZE_HIMETRIC")]
    int Height { [DispId(5)] get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig), DispId(6)]
    void Render(int hdc, int x, int y, int cx, int cy, [ComAliasName("stdole.OLE_XPOS_HIMETRIC")] int xSrc, [ComAliasName("stdole.OLE_YPOS_HIMETRIC")] int ySrc, [ComAliasName("stdole.OLE_XSIZE_HIMETRIC")] int cxSrc, [ComAliasName("stdole.OLE_YSIZE_HIMETRIC")] int cySrc, IntPtr prcWBounds);
  }
  #endregion

  #region IPowerPointApplicationEvents
  /// <summary>
  /// 2.7 interface - IPowerPointApplicationEvents
  /// </summary>
  [ComImport, Guid("914934C2-5A91-11CF-8700-00AA0060263B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComVisible(false)]
  public interface IPowerPointApplicationEvents {
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2001)]
    int WindowSelectionChange(object selection);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2002)]
    int WindowBeforeRightClick(object selection, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2003)]
    int WindowBeforeDoubleClick(object selection, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2004)]
    int PresentationClose(object presentation);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2005)]
    int PresentationSave(object presentation);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2006)]
    int PresentationOpen(object presentation);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2007)]
    int NewPresentation(object presentation);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2008)]
    int PresentationNewSlide(object slide);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2009)]
    int WindowActivate(object presentation, object documentWindow);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2010)]
    int WindowDeactivate(object presentation, object documentWindow);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2011)]
    int SlideShowBegin(object slideShowWindow);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2012)]
    int SlideShowNextBuild(object slideShowWindow);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2013)]
    int SlideShowNextSlide(object slideShowWindow);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2014)]
    int SlideShowEnd(object presentation);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2015)]
    int PresentationPrint(object presentation);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2016)]
    int SlideSelectionChanged(object slideRange);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2017)]
    int ColorSchemeChanged(object slideRange);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2018)]
    int PresentationBeforeSave(object presentation, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2019)]
    int SlideShowNextClick(object slideShowWindow, object effect);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2020)]
    int AfterNewPresentation(object presentation);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2021)]
    int AfterPresentationOpen(object presentation);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2022)]
    int PresentationSync(object presentation, object syncEventType);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2023)]
    int SlideShowOnNext(object window);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2024)]
    int SlideShowOnPrevious(object window);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2025)]
    void PresentationBeforeClose([In, MarshalAs(UnmanagedType.Interface)] object presentation, [In, Out] ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2031)]
    void PresentationCloseFinal([In, MarshalAs(UnmanagedType.Interface)] object presentation);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2029)]
    void ProtectedViewWindowActivate([In, MarshalAs(UnmanagedType.Interface)] object protViewWindow);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2028)]
    void ProtectedViewWindowBeforeClose([In, MarshalAs(UnmanagedType.Interface)] object protViewWindow, [In] int protectedViewCloseReason, [In, Out] ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2027)]
    void ProtectedViewWindowBeforeEdit([In, MarshalAs(UnmanagedType.Interface)] object protViewWindow, [In, Out] ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2030)]
    void ProtectedViewWindowDeactivate([In, MarshalAs(UnmanagedType.Interface)] object protViewWindow);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2026)]
    void ProtectedViewWindowOpen([In, MarshalAs(UnmanagedType.Interface)] object protViewWindow);
  }
  #endregion

  #region IProjectApplicationEvents
  /// <summary>
  /// 2.7 interface - IProjectApplicationEvents
  /// </summary>
  [ComImport, Guid("7B7597D0-0C9F-11D0-8C43-00A0C904DCD4"), ComVisible(false), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IProjectApplicationEvents {
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1)]
    void NewProject(object project);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(6)]
    void ProjectBeforeTaskDelete(object task, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(7)]
    void ProjectBeforeResourceDelete(object resource, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(8)]
    void ProjectBeforeAssignmentDelete(object assignment, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(9)]
    void ProjectBeforeTaskChange(object task, ADXField pjField, object newVal, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(10)]
    void ProjectBeforeResourceChange(object resource, ADXField pjField, object newVal, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(11)]
    void ProjectBeforeAssignmentChange(object assignment, ADXAssignmentField pjAssignmentField, object newVal, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(12)]
    void ProjectBeforeTaskNew(object project, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(13)]
    void ProjectBeforeResourceNew(object project, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(14)]
    void ProjectBeforeAssignmentNew(object project, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2)]
    void ProjectBeforeClose(object project, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(4)]
    void ProjectBeforePrint(object project, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(3)]
    void ProjectBeforeSave(object project, bool saveAsUi, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(5)]
    void ProjectCalculate(object project);
  }
  #endregion

  #region IProjectApplicationEvents2
  /// <summary>
  /// 2.7/12.0 interface - IProjectApplicationEvents2
  /// </summary>
  [ComImport()]
  [ComVisible(false)]
  [GuidAttribute("5066D7C4-1ED7-48C4-ACE7-299E109D368C")]
  [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IProjectApplicationEvents2 {
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(1)]
    void NewProject(object project);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(6)]
    void ProjectBeforeTaskDelete(object task, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(7)]
    void ProjectBeforeResourceDelete(object resource, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(8)]
    void ProjectBeforeAssignmentDelete(object assignment, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(9)]
    void ProjectBeforeTaskChange(object task, ADXField field, object newVal, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(10)]
    void ProjectBeforeResourceChange(object resource, ADXField field, object newVal, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(11)]
    void ProjectBeforeAssignmentChange(object assignment, ADXAssignmentField assignmentField, object newVal, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(12)]
    void ProjectBeforeTaskNew(object project, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(13)]
    void ProjectBeforeResourceNew(object project, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(14)]
    void ProjectBeforeAssignmentNew(object project, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(2)]
    void ProjectBeforeClose(object project, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(4)]
    void ProjectBeforePrint(object project, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(3)]
    void ProjectBeforeSave(object project, bool saveAsUi, ref bool cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(5)]
    void ProjectCalculate(object project);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(15)]
    void WindowGoalAreaChange(object window, int goalArea);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(16)]
    void WindowSelectionChange(object window, object selection, object selType);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(17)]
    void WindowBeforeViewChange(object window, object prevView, object newView, bool projectHasViewWindow, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(18)]
    void WindowViewChange(object window, object prevView, object newView, bool success);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(19)]
    void WindowActivate(object activatedWindow);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(20)]
    void WindowDeactivate(object deactivatedWindow);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(21)]
    void WindowSidepaneDisplayChange(object window, bool close);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(22)]
    void WindowSidepaneTaskChange(object window, int id, bool isGoalArea);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(23)]
    void WorkpaneDisplayChange(bool displayState);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(24)]
    void LoadWebPage(object window, [MarshalAs(UnmanagedType.LPWStr)] ref string targetPage);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(25)]
    void ProjectAfterSave();
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(26)]
    void ProjectTaskNew(object project, int id);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(27)]
    void ProjectResourceNew(object project, int id);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(28)]
    void ProjectAssignmentNew(object project, int id);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(29)]
    void ProjectBeforeSaveBaseline(object project, bool interim, ADXBaselines bl, ADXSaveBaselineFrom interimCopy, ADXSaveBaselineTo interimInto, bool allTasks, bool rollupToSummaryTasks, bool rollupFromSubtasks, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(30)]
    void ProjectBeforeClearBaseline(object project, bool interim, ADXBaselines bl, ADXSaveBaselineTo interimFrom, bool allTasks, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x40000002)]
    void ProjectBeforeClose2(object project, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x40000004)]
    void ProjectBeforePrint2(object project, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x40000003)]
    void ProjectBeforeSave2(object project, bool saveAsUi, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x40000006)]
    void ProjectBeforeTaskDelete2(object task, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x40000007)]
    void ProjectBeforeResourceDelete2(object resource, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x40000008)]
    void ProjectBeforeAssignmentDelete2(object assigment, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x40000009)]
    void ProjectBeforeTaskChange2(object task, ADXField field, [MarshalAs(UnmanagedType.Struct)] object newVal, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x4000000a)]
    void ProjectBeforeResourceChange2(object resource, ADXField field, [MarshalAs(UnmanagedType.Struct)] object newVal, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x4000000b)]
    void ProjectBeforeAssignmentChange2(object assigment, ADXAssignmentField field, [MarshalAs(UnmanagedType.Struct)] object newVal, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x4000000c)]
    void ProjectBeforeTaskNew2(object project, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x4000000d)]
    void ProjectBeforeResourceNew2(object project, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(0x4000000e)]
    void ProjectBeforeAssignmentNew2(object project, object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(31)]
    void ApplicationBeforeClose(object info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(33)]
    void AfterCubeBuilt([MarshalAs(UnmanagedType.BStr)] ref string cubeFileName);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(43)]
    void ConnectionStatusChanged(bool online);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(42)]
    void IsFunctionalitySupported([MarshalAs(UnmanagedType.BStr)] string functionality, [MarshalAs(UnmanagedType.Interface)] object Info);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(36)]
    void JobCompleted([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string projGuid, [MarshalAs(UnmanagedType.BStr)] string jobGuid, int jobType, int lResult);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(35)]
    void JobStart([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string projGuid, [MarshalAs(UnmanagedType.BStr)] string jobGuid, int jobType, int lResult);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(34)]
    void LoadWebPane([MarshalAs(UnmanagedType.Interface)] object window, [MarshalAs(UnmanagedType.BStr)] ref string targetPage);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(32)]
    void OnUndoOrRedo([MarshalAs(UnmanagedType.BStr)] string label, [MarshalAs(UnmanagedType.BStr)] string GUID, bool undo);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(40)]
    void PaneActivate();
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(39)]
    void ProjectBeforePublish([MarshalAs(UnmanagedType.Interface)] object pj, ref bool Cancel);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(38)]
    void SaveCompletedToServer([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string projGuid);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(37)]
    void SaveStartingToServer([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string projGuid);
    /// <summary>
    /// 2.7/12.0 method
    /// </summary>
    [DispId(41)]
    void SecondaryViewChange([MarshalAs(UnmanagedType.Interface)] object window, [MarshalAs(UnmanagedType.Interface)] object prevView, [MarshalAs(UnmanagedType.Interface)] object newView, bool success);
  }
  #endregion

  #region IPropertyPage
  /// <summary>
  /// 2.7 disp interface - IPropertyPage
  /// </summary>
  [ComImport, ComVisible(false), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("0006307E-0000-0000-C000-000000000046")]
  public interface IPropertyPage {
    /// <summary>
    /// 2.7 method
    /// </summary>
    void GetPageInfo([In, Out, MarshalAs(UnmanagedType.BStr)] ref string helpFile, [In, Out] ref int helpContext);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(8449)]
    bool Dirty { get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    void Apply();
  }
  #endregion

  #region IPublisherApplicationEvents
  /// <summary>
  /// 2.7 interface - IPublisherApplicationEvents
  /// </summary>
  [ComImport, ComVisible(false), Guid("00021240-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IPublisherApplicationEvents {
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1)]
    void WindowActivate(object window);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2)]
    void WindowDeactivate(object window);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(4)]
    void WindowPageChange(object view);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(5)]
    void Quit();
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(6)]
    void NewDocument(object document);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(7)]
    void DocumentOpen(object document);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(8)]
    void DocumentBeforeClose(object document, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(9)]
    void MailMergeAfterMerge(object document);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(10)]
    void MailMergeAfterRecordMerge(object document);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(11)]
    void MailMergeBeforeMerge(object document, long startRecord, long endRecord, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(12)]
    void MailMergeBeforeRecordMerge(object document, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(13)]
    void MailMergeDataSourceLoad(object document);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(16)]
    void MailMergeWizardSendToCustom(object document);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(17)]
    void MailMergeWizardStateChange(object document, int fromState);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(18)]
    void MailMergeDataSourceValidate(object document, ref bool handled);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(19)]
    void MailMergeInsertBarcode(object document, ref bool okToInsert);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(20)]
    void MailMergeRecipientListClose(object document);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(21)]
    void MailMergeGenerateBarcode(object document, [MarshalAs(UnmanagedType.BStr)] ref string bstrString);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(22)]
    void MailMergeWizardFollowUpCustom(object document);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(23)]
    void BeforePrint(object document, ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(24)]
    void AfterPrint(object document);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(25)]
    void ShowCatalogUI();
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(26)]
    void HideCatalogUI();
  }
  #endregion

  #region IRemindersEvents
  /// <summary>
  /// 2.7 disp interface - IRemindersEvents
  /// </summary>
  [ComImport]
  [ComVisible(false)]
  [GuidAttribute("000630B2-0000-0000-C000-000000000046")]
  [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IRemindersEvents {
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(64147)]
    void BeforeReminderShow(ref bool cancel);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(64148)]
    void ReminderAdd(object reminderObj);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(64149)]
    void ReminderChange(object reminderObj);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(64150)]
    void ReminderFire(object reminderObj);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(64151)]
    void ReminderRemove();
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(64152)]
    void Snooze(object reminderObj);
  }
  #endregion

  #region IRibbonControl
  /// <summary>
  /// 2.7 interface IRibbonControl
  /// </summary>
  [ComVisible(false)]
  [ComImport()]
  [GuidAttribute("000C0395-0000-0000-C000-000000000046")]
  public interface IRibbonControl {
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1)]
    string Id { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2)]
    object Context { [DispId(2)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(3)]
    string Tag { [DispId(3)] [return: MarshalAs(UnmanagedType.BStr)] get; }

  }
  #endregion

  #region IRibbonExtensibility
  /// <summary>
  /// 2.7 interface IRibbonExtensibility
  /// </summary>
  [ComVisible(false)]
  [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
  [ComImport()]
  [GuidAttribute("000C0396-0000-0000-C000-000000000046")]
  public interface IRibbonExtensibility {
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetCustomUI([In, MarshalAs(UnmanagedType.BStr)] string RibbonID);
  }
  #endregion

  #region IRibbonUI
  /// <summary>
  /// 2.7 interface IRibbonUI
  /// </summary>
  [ComVisible(false)]
  [ComImport()]
  [GuidAttribute("000C03A7-0000-0000-C000-000000000046")]
  public interface IRibbonUI {
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(1)]
    void Invalidate();
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(2)]
    void InvalidateControl([In, MarshalAs(UnmanagedType.BStr)] string ControlID);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(3)]
    void InvalidateControlMso([In, MarshalAs(UnmanagedType.BStr)] string ControlID);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(4)]
    void ActivateTab([In, MarshalAs(UnmanagedType.BStr)] string ControlID);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(5)]
    void ActivateTabMso([In, MarshalAs(UnmanagedType.BStr)] string ControlID);
    /// <summary>
    /// 2.7 method
    /// </summary>
    [DispId(6)]
    void ActivateTabQ([In, MarshalAs(UnmanagedType.BStr)] string ControlID, [In, MarshalAs(UnmanagedType.BStr)] string Namespace);
  }
  #endregion

}
