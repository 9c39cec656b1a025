using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ObroVik.MSO
{
    // Events Interface
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.GuidAttribute("00024411-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public interface IExcelWorksheetEvents 
    {   
        /// <summary>
        /// Excel raises each member by the DISPID in its attribute, so the numbers, not the method
        /// names or their order, bind these handlers to events; changing a DispId silently stops
        /// that handler from ever being called.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1543)]
        void SelectionChange(object target);
        
        /// <summary>
        /// Setting cancel to true through the reference asks Excel to skip its own double-click
        /// action.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1537)]
        void BeforeDoubleClick(object target, ref bool cancel);
        
        /// <summary>
        /// Setting cancel to true through the reference asks Excel to skip its own context menu.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1534)]
        void BeforeRightClick(object target, ref bool cancel);
        
        /// <summary>
        /// The lower DISPIDs here come from Excel's own dispatch table and are not in the same
        /// range as the other members; keep them exactly as declared.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(304)]
        void Activate();
        
        [global::System.Runtime.InteropServices.DispIdAttribute(1530)]
        void Deactivate();
        
        [global::System.Runtime.InteropServices.DispIdAttribute(279)]
        void Calculate();
        
        /// <summary>
        /// target is the changed range, passed as a late-bound object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1545)]
        void Change(object target);
        
        [global::System.Runtime.InteropServices.DispIdAttribute(1470)]
        void FollowHyperlink(object target);

        /// <summary>
        /// This and the following pivot members use higher DISPIDs; only an Excel that raises them
        /// will call these handlers.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(2156)]
        void PivotTableUpdate(object target);

        /// <summary>
        /// The pivot table is marshaled as a plain COM interface pointer, while the range arrives
        /// as a variant-wrapped object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(2886)]
        void PivotTableAfterValueChange([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] object targetPivotTable, [global::System.Runtime.InteropServices.In] object targetRange);

        /// <summary>
        /// valueChangeStart and valueChangeEnd are passed in by Excel as a range of indexes;
        /// setting cancel to true through the in/out reference asks Excel to stop the allocation.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(2889)]
        void PivotTableBeforeAllocateChanges([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] object targetPivotTable, [global::System.Runtime.InteropServices.In] int valueChangeStart, [global::System.Runtime.InteropServices.In] int valueChangeEnd, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.Out] ref bool cancel);

        /// <summary>
        /// Same shape as the allocate event; cancel is in/out so a value written by the handler is
        /// copied back to Excel before it commits.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(2892)]
        void PivotTableBeforeCommitChanges([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] object targetPivotTable, [global::System.Runtime.InteropServices.In] int valueChangeStart, [global::System.Runtime.InteropServices.In] int valueChangeEnd, [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.Out] ref bool cancel);

        /// <summary>
        /// Unlike the two events above there is no cancel parameter, so the handler can only
        /// observe the discard.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(2893)]
        void PivotTableBeforeDiscardChanges([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] object targetPivotTable, [global::System.Runtime.InteropServices.In] int valueChangeStart, [global::System.Runtime.InteropServices.In] int valueChangeEnd);

        /// <summary>
        /// The target is marshaled as an interface pointer rather than a variant.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(2894)]
        void PivotTableChangeSync([global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] object target);
    }
    
    /// <summary>Events of the Explorer class</summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.GuidAttribute("0006304F-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public interface IExplorerEvents 
    {
        /// <summary>Event Activate - fires when a window (explorer or inspector) becomes the foreground window.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61441)]
        void Activate();
        
        /// <summary>Event FolderSwitch - fires when a new folder is viewed within the Explorer.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61442)]
        void FolderSwitch();
        
        /// <summary>Event BeforeFolderSwitch - fires after the user has selected a new folder within the Explorer window, but before the folder switch.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61443)]
        void BeforeFolderSwitch(object newFolder, ref bool cancel);
        
        /// <summary>Event ViewSwitch - fires when the current view of the Explorer changes.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61444)]
        void ViewSwitch();
        
        /// <summary>Event BeforeViewSwitch - fires before the current view of the Explorer changes.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61445)]
        void BeforeViewSwitch(object newView, ref bool cancel);
        
        /// <summary>Event Deactivate - fires when a window (explorer or inspector) ceases to be the foreground window.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61446)]
        void Deactivate();
        
        /// <summary>Event SelectionChange - fires when a new item or group of items is selected.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61447)]
        void SelectionChange();
        
        /// <summary>Event Close - fires when a window (explorer or inspector) is closed by the user.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61448)]
        void Close();
    }
    
    // Events Interface
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.GuidAttribute("00063078-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public interface IExplorersEvents 
    {   
        /// <summary>
        /// Explorers events reuse 61441, the same number as Explorer.Activate; DISPIDs are only
        /// unique within one dispinterface, so this does not clash.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61441)]
        void NewExplorer(object explorer);
    }
    
    /// <summary>Events of the Folder class</summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.GuidAttribute("000630F7-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFolderEvents12 
    {
        /// <summary>Event BeforeFolderMove - is fired before a Folder is moved.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(64424)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void BeforeFolderMove(
            [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] object moveTo, 
            [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.Out] ref bool cancel);
        
        /// <summary>Event BeforeItemMove - is fired before an item is moved from the folder.</summary> 
        [global::System.Runtime.InteropServices.DispIdAttribute(64425)]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void BeforeItemMove(
            [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object item, 
            [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] object moveTo, 
            [global::System.Runtime.InteropServices.In, global::System.Runtime.InteropServices.Out] ref bool cancel);
    }
    
    /// <summary>Events of the Items class - provides notification events</summary>
    [global::System.Runtime.InteropServices.ComImport()]
    [global::System.Runtime.InteropServices.GuidAttribute("00063077-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public interface IFolderItemsEvents 
    {   
        /// <summary>Event ItemAdd fires when an item is added with the Items class.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61441)]
        
        void ItemAdd(object item);
        
        /// <summary>Event ItemChange - fires when an item's properties is changed.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61442)]
        
        void ItemChange(object item);
        
        /// <summary>Event ItemRemove - fires when an item is removed from the Items collection.</summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(61443)]
        
        void ItemRemove();
    }
}
