/*
 * Abstract component base for application event classes. It can register itself with a designer
 * container, requires derived classes to supply a class name, and holds an internal link back to
 * the add-in module that internal code assigns.
 */
namespace ObroVik.MSO {

  [System.ComponentModel.ToolboxItem(false)]
  [System.Runtime.InteropServices.ComVisible(false)]
  [System.ComponentModel.DesignTimeVisible(false)]
  public abstract class  ADXBaseAppEvents : System.ComponentModel.Component {
	  private System.ComponentModel.Container components = null;
	  private ADXAddinModule addinModule = null;
    private bool disposed = false;
    /// <summary>
    /// Adding the instance to the container makes the container dispose it along with its other
    /// components.
    /// </summary>
    public ADXBaseAppEvents(System.ComponentModel.IContainer container) : base() {
      container.Add(this);
      this.InitializeComponent();
    }
    
	  public ADXBaseAppEvents()
	  {
		  this.InitializeComponent();
	  }
	  
	  
	  #region Component Designer generated code
	  /// <summary> 
	  /// Required method for Designer support - do not modify 
	  /// the contents of this method with the code editor.
	  /// </summary>
	  private void InitializeComponent() {
		  this.components = new System.ComponentModel.Container();
	  }
	  
	  /// <summary>
	  /// Disposal sets the disposed flag once and then defers to Component's own disposal.
	  /// </summary>
	  protected override void Dispose(bool disposing) {
		  if (disposing) {
        if (!disposed) {
          disposed = true;
        }
      }
      base.Dispose(disposing);
	  }
    #endregion Component Designer generated code
	  
	  #region Public Members
    public abstract string ClassName {
      get;
    }
		#endregion
		
		#region Internal Members
	  // Used internally
	  internal ADXAddinModule AddinModule {
		  get {return addinModule;}
		  set {addinModule = value;}
	  }
		#endregion
}
}
