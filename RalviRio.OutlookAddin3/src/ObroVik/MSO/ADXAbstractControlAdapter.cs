/*
 * An abstract component that subclasses implement to supply a control instance and to react to
 * explorer and inspector open, activate and close notifications. Each internal Do method forwards
 * to a protected abstract hook, so code elsewhere in the assembly can drive the adapter while
 * subclasses only override the hooks. The owner comes from the constructor and backs both Owner
 * and AddinModule, so an adapter made without an owner cannot reach the add-in module.
 */
namespace ObroVik.MSO
{
   #region Usings

   using System;
   using System.Windows.Forms;
   using System.ComponentModel;
   using System.Runtime.InteropServices;

   #endregion

  /// <summary>
  /// Represents the abstract command bar control adapter
  /// </summary>
    
  [ComVisible(false)]
  [ToolboxItem(false), DesignTimeVisible(false)]
  public abstract class ADXAbstractControlAdapter : System.ComponentModel.Component
  {
      #region Designer generated code 
    
      private bool disposed;
      /// <summary>
      /// Only the owner constructor sets this field; the container and parameterless constructors
      /// leave it null, so reading AddinModule on such an adapter throws NullReferenceException.
      /// </summary>
      private ADXCommandBarAdvancedControl owner;

      // Designer
      public ADXAbstractControlAdapter(ADXCommandBarAdvancedControl owner)
      {
          this.owner = owner;
          this.InitializeComponent();
      }

      /// <summary>
      /// Adding to the container ties this component's disposal to the container's; a null
      /// container throws before InitializeComponent runs.
      /// </summary>
      public ADXAbstractControlAdapter(System.ComponentModel.IContainer container)
      {
    	    // Required by Windows.Forms Class Composition Designer
    	    container.Add(this);
    	    InitializeComponent();
      }

      public ADXAbstractControlAdapter()
      {
    	    InitializeComponent();
      }
       
      private void InitializeComponent()
      {
      }
      #endregion

      #region Dispose
      /// <summary>
      /// The flag records the first disposing call, while base.Dispose still runs on every call,
      /// including the disposing = false path.
      /// </summary>
      protected override void Dispose(bool disposing) 
      {
          if (disposing && !disposed) 
          {
              disposed = true;
          }
          base.Dispose(disposing);
      }
      #endregion

      #region Properties
      [Browsable(false)]
      public ADXCommandBarAdvancedControl Owner 
      { 
          get
          { 
              return this.owner; 
          } 
      }

      protected ADXAddinModule AddinModule
      {
            get
            {
                return this.owner.AddinModule;
            }
      }

      /// <summary>
      /// Subclasses override this to report their host; the default is ohaUnknown, and GetHostType
      /// is the internal way to read it.
      /// </summary>
      protected virtual ADXOfficeHostApp HostType
      {
          get
          {
              return ADXOfficeHostApp.ohaUnknown;
          }
      } 

      #endregion

      #region Public methods
      /// <summary>
      /// Gets a reference to the current control
      /// </summary>
      /// <returns>Reference to the current control</returns>
      protected abstract Control GetActiveInstance();

      /// <summary>
      /// Gets a reference to a new control
      /// </summary>
      /// <returns>Reference to a new control</returns>
      protected abstract Object CreateInstance();
      #endregion

      #region Internal Events
      /// <summary>
      /// These internal wrappers exist so assembly code can reach the protected hooks; each hook
      /// receives dispObj unchanged.
      /// </summary>
      internal Control DoGetActiveInstance()
      {
          return GetActiveInstance();
      }

      internal Object DoCreateInstance()
      {
          return CreateInstance();
      }

      protected abstract void NewExplorer(Object dispObj);
      internal void DoNewExplorer(Object dispObj)
      {
          NewExplorer(dispObj);
      }

      protected abstract void ExplorerActivate(Object dispObj);
      internal void DoExplorerActivate(Object dispObj)
      {
          ExplorerActivate(dispObj);
      }

      protected abstract void ExplorerClose(Object dispObj);
      internal void DoExplorerClose(Object dispObj)
      {
          ExplorerClose(dispObj);
      }

      protected abstract void NewInspector(Object dispObj);
      internal void DoNewInspector(Object dispObj)
      {
          NewInspector(dispObj);
      }

      protected abstract void InspectorActivate(Object dispObj);
      internal void DoInspectorActivate(Object dispObj)
      {
          InspectorActivate(dispObj);
      }

      protected abstract void InspectorClose(Object dispObj);
      internal void DoInspectorClose(Object dispObj)
      {
          InspectorClose(dispObj);
      }

      internal ADXOfficeHostApp GetHostType()
      {
          return this.HostType;
      }
      #endregion
  }
}
