/*
 * Declares a dispatch-only COM event interface whose methods are matched to incoming calls only by
 * DispId. The ids follow no declaration order and are spread over several numeric ranges, so each
 * must be kept exactly when members are moved or added. Most events pass the affected object
 * untyped; QueryCancel methods answer through a ref bool, except QueryCancelGroup and
 * QueryCancelSuspendEvents, which return a bool.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO {
   /// <summary>
   /// The Guid names the interface the COM side requests; with InterfaceIsIDispatch, reordering
   /// members has no effect, while changing a DispId sends that event to a different method or to
   /// none.
   /// </summary>
   [ComVisible(false)]
   [ComImport]
   [Guid("000D0B00-0000-0000-C000-000000000046")]
   [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
   public interface IVisioApplicationEvents {
      [DispId(4097)]
      void AppActivated(object app);

      [DispId(4098)]
      void AppDeactivated(object app);

      [DispId(4100)]
      void AppObjActivated(object app);

      [DispId(4104)]
      void AppObjDeactivated(object app);

      [DispId(4112)]
      void BeforeQuit(object app);

      [DispId(4128)]
      void BeforeModal(object app);

      [DispId(4160)]
      void AfterModal(object app);

      /// <summary>
      /// Ids such as 32769 and 701 sit next to each other here; they are taken as given by the
      /// event source and are not derived from position, so copy them unchanged.
      /// </summary>
      [DispId(32769)]
      void WindowOpened(object window);

      [DispId(701)]
      void SelectionChanged(object window);

      [DispId(16385)]
      void BeforeWindowClosed(object window);

      [DispId(4224)]
      void WindowActivated(object window);

      [DispId(702)]
      void BeforeWindowSelDelete(object window);

      [DispId(703)]
      void BeforeWindowPageTurn(object window);

      [DispId(704)]
      void WindowTurnedToPage(object window);

      [DispId(2)]
      void DocumentOpened(object doc);

      [DispId(1)]
      void DocumentCreated(object doc);

      [DispId(3)]
      void DocumentSaved(object doc);

      [DispId(4)]
      void DocumentSavedAs(object doc);

      [DispId(8194)]
      void DocumentChanged(object doc);

      [DispId(16386)]
      void BeforeDocumentClose(object doc);

      [DispId(32772)]
      void StyleAdded(object style);

      [DispId(8196)]
      void StyleChanged(object style);

      [DispId(16388)]
      void BeforeStyleDelete(object style);

      [DispId(32776)]
      void MasterAdded(object master);

      [DispId(8200)]
      void MasterChanged(object master);

      [DispId(16392)]
      void BeforeMasterDelete(object master);

      [DispId(32784)]
      void PageAdded(object page);

      [DispId(8208)]
      void PageChanged(object page);

      [DispId(16400)]
      void BeforePageDelete(object page);

      [DispId(32832)]
      void ShapeAdded(object shape);

      [DispId(901)]
      void BeforeSelectionDelete(object selection);

      [DispId(8256)]
      void ShapeChanged(object shape);

      [DispId(902)]
      void SelectionAdded(object selection);

      [DispId(16448)]
      void BeforeShapeDelete(object shape);

      [DispId(8320)]
      void TextChanged(object shape);

      /// <summary>
      /// CellChanged and FormulaChanged both pass a cell but use separate ids, 10240 and 12288, so
      /// a handler for one is not called for the other.
      /// </summary>
      [DispId(10240)]
      void CellChanged(object cell);

      /// <summary>
      /// MarshalAs(LPWStr) overrides the default BSTR string marshaling, treating contextString as
      /// a pointer to a null-terminated UTF-16 string; EnterScope and ExitScope mark their
      /// descriptions the same way.
      /// </summary>
      [DispId(4352)]
      void MarkerEvent(object app, long sequenceNum, [MarshalAs(UnmanagedType.LPWStr)] string contextString);

      [DispId(4608)]
      void NoEventsPending(object app);

      [DispId(5120)]
      void VisioIsIdle(object app);

      [DispId(200)]
      void MustFlushScopeBeginning(object app);

      [DispId(201)]
      void MustFlushScopeEnded(object app);

      [DispId(5)]
      void RunModeEntered(object doc);

      [DispId(6)]
      void DesignModeEntered(object doc);

      [DispId(7)]
      void BeforeDocumentSave(object doc);

      [DispId(8)]
      void BeforeDocumentSaveAs(object doc);

      [DispId(12288)]
      void FormulaChanged(object cell);

      [DispId(33024)]
      void ConnectionsAdded(object connects);

      [DispId(16640)]
      void ConnectionsDeleted(object connects);

      /// <summary>
      /// nScopeID is a C# long, a 64-bit integer; ExitScope takes the same three values followed by
      /// a bool.
      /// </summary>
      [DispId(202)]
      void EnterScope(object app, long nScopeID, [MarshalAs(UnmanagedType.LPWStr)] string bstrDescription);

      [DispId(203)]
      void ExitScope(object app, long nScopeID, [MarshalAs(UnmanagedType.LPWStr)] string bstrDescription, bool bErrOrCancelled);

      /// <summary>
      /// A handler sets lpboolRet before returning to hand its answer back through the ref
      /// parameter; the QueryCancel methods from here through QueryCancelSuspend share this shape.
      /// </summary>
      [DispId(204)]
      void QueryCancelQuit(object app, ref bool lpboolRet);

      [DispId(205)]
      void QuitCanceled(object app);

      [DispId(8193)]
      void WindowChanged(object window);

      [DispId(705)]
      void ViewChanged(object window);

      [DispId(706)]
      void QueryCancelWindowClose(object window, ref bool lpboolRet);

      [DispId(707)]
      void WindowCloseCanceled(object window);

      [DispId(9)]
      void QueryCancelDocumentClose(object doc, ref bool lpboolRet);

      [DispId(10)]
      void DocumentCloseCanceled(object doc);

      [DispId(300)]
      void QueryCancelStyleDelete(object style, ref bool lpboolRet);

      [DispId(301)]
      void StyleDeleteCanceled(object style);

      [DispId(400)]
      void QueryCancelMasterDelete(object master, ref bool lpboolRet);

      [DispId(401)]
      void MasterDeleteCanceled(object master);

      [DispId(500)]
      void QueryCancelPageDelete(object page, ref bool lpboolRet);

      [DispId(501)]
      void PageDeleteCanceled(object page);

      [DispId(802)]
      void ShapeParentChanged(object shape);

      [DispId(803)]
      void BeforeShapeTextEdit(object shape);

      [DispId(804)]
      void ShapeExitedTextEdit(object shape);

      [DispId(903)]
      void QueryCancelSelectionDelete(object selection, ref bool lpboolRet);

      [DispId(904)]
      void SelectionDeleteCanceled(object selection);

      [DispId(905)]
      void QueryCancelUngroup(object selection, ref bool lpboolRet);

      [DispId(906)]
      void UngroupCanceled(object selection);

      [DispId(907)]
      void QueryCancelConvertToGroup(object selection, ref bool lpboolRet);

      [DispId(908)]
      void ConvertToGroupCanceled(object selection);

      [DispId(206)]
      void QueryCancelSuspend(object app, ref bool lpboolRet);

      [DispId(207)]
      void SuspendCanceled(object app);

      [DispId(208)]
      void BeforeSuspend(object app);

      [DispId(209)]
      void AfterResume(object app);

      /// <summary>
      /// Keystroke messages use the same ref bool reply as the QueryCancel methods, with the
      /// message itself passed untyped.
      /// </summary>
      [DispId(708)]
      void OnKeystrokeMessageForAddon(object msg, ref bool lpboolRet);

      /// <summary>
      /// From here on inputs are marked [In], and object arguments carry MarshalAs(Interface),
      /// which asks the marshaler to treat each as a COM interface pointer.
      /// </summary>
      [DispId(11)]
      void AfterRemoveHiddenInformation([In] [MarshalAs(UnmanagedType.Interface)] object Doc);

      [DispId(213)]
      void AfterResumeEvents([In] [MarshalAs(UnmanagedType.Interface)] object app);

      [DispId(16416)]
      void BeforeDataRecordsetDelete([In] [MarshalAs(UnmanagedType.Interface)] object dataRecordset);

      [DispId(212)]
      void BeforeSuspendEvents([In] [MarshalAs(UnmanagedType.Interface)] object app);

      [DispId(504)]
      void CalloutRelationshipAdded([In] [MarshalAs(UnmanagedType.Interface)] object shapePair);

      [DispId(505)]
      void CalloutRelationshipDeleted([In] [MarshalAs(UnmanagedType.Interface)] object shapePair);

      [DispId(502)]
      void ContainerRelationshipAdded([In] [MarshalAs(UnmanagedType.Interface)] object shapePair);

      [DispId(503)]
      void ContainerRelationshipDeleted([In] [MarshalAs(UnmanagedType.Interface)] object shapePair);

      [DispId(32800)]
      void DataRecordsetAdded([In] [MarshalAs(UnmanagedType.Interface)] object dataRecordset);

      [DispId(8224)]
      void DataRecordsetChanged([In] [MarshalAs(UnmanagedType.Interface)] object dataRecordsetChanged);

      [DispId(910)]
      void GroupCanceled([In] [MarshalAs(UnmanagedType.Interface)] object selection);

      /// <summary>
      /// Key events take no source object, only key code and button-state ints; cancelDefault is
      /// [In][Out] by reference, so the handler can read the incoming value and assign one the
      /// caller reads back.
      /// </summary>
      [DispId(712)]
      void KeyDown([In] int keyCode, [In] int keyButtonState, [In] [Out] ref bool cancelDefault);

      [DispId(713)]
      void KeyPress([In] int keyAscii, [In] [Out] ref bool cancelDefault);

      [DispId(714)]
      void KeyUp([In] int keyCode, [In] int keyButtonState, [In] [Out] ref bool cancelDefault);

      /// <summary>
      /// MouseDown, MouseMove and MouseUp share one signature: button, button state, double x and y
      /// coordinates, then the same cancelDefault flag.
      /// </summary>
      [DispId(709)]
      void MouseDown([In] int button, [In] int keyButtonState, [In] double x, [In] double y, [In] [Out] ref bool cancelDefault);

      [DispId(710)]
      void MouseMove([In] int button, [In] int keyButtonState, [In] double x, [In] double y, [In] [Out] ref bool cancelDefault);

      [DispId(711)]
      void MouseUp([In] int button, [In] int keyButtonState, [In] double x, [In] double y, [In] [Out] ref bool cancelDefault);

      /// <summary>
      /// Unlike the ref bool QueryCancel methods, this one and QueryCancelSuspendEvents give their
      /// answer as the method's bool result, returned through the dispatch call.
      /// </summary>
      [DispId(909)]
      bool QueryCancelGroup([In] [MarshalAs(UnmanagedType.Interface)] object selection);

      [DispId(210)]
      bool QueryCancelSuspendEvents([In] [MarshalAs(UnmanagedType.Interface)] object app);

      [DispId(13)]
      void RuleSetValidated([In] [MarshalAs(UnmanagedType.Interface)] object ruleSet);

      [DispId(807)]
      void ShapeDataGraphicChanged([In] [MarshalAs(UnmanagedType.Interface)] object shape);

      /// <summary>
      /// ShapeLinkAdded and ShapeLinkDeleted identify the link by two int ids following the shape.
      /// </summary>
      [DispId(805)]
      void ShapeLinkAdded([In] [MarshalAs(UnmanagedType.Interface)] object shape, [In] int dataRecordsetID, [In] int dataRowID);

      [DispId(806)]
      void ShapeLinkDeleted([In] [MarshalAs(UnmanagedType.Interface)] object shape, [In] int dataRecordsetID, [In] int dataRowID);

      [DispId(211)]
      void SuspendEventsCanceled([In] [MarshalAs(UnmanagedType.Interface)] object app);
   }
}
