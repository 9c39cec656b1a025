using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using ObroVik.MSO;

namespace ObroVik.MSO {
/// <summary>
/// Represents the Excel XLL category you can add your custom XLL functions to.
///<para>Smart Tag: <img src="SmartTag.bmp"></para>
/// </summary>
[ToolboxItem(false)]
[DesignTimeVisible(true)]
[ToolboxBitmap(typeof(ObroVik.MSO.ADXCommandBar), "ExcelCategory.bmp")]
[ComVisible(false)]

[Designer("ObroVik.Design.ADXExcelFunctionCategoryDesigner, ObroVik.Design.2005")]
public sealed class ADXExcelFunctionCategory: System.ComponentModel.Component
{
  /// <summary>
  /// This guards Dispose so the descriptor collection is disposed at most once, even if Dispose is
  /// called repeatedly.
  /// </summary>
  private bool disposed = false;
  private ObroVik.MSO.ADXXLLModule addinModule = null;
  /// <summary>
  /// An empty string is the default, which matches the DefaultValue attribute on CategoryName, so
  /// the designer treats "" as unchanged.
  /// </summary>
  private string categoryName = "";
  private ObroVik.MSO.ADXExcelFunctionDescriptors functions = null;

  #region Component Designer generated code
  /// <summary> 
  ///Required method for Designer support.
  /// -do not modify the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.functions = new ObroVik.MSO.ADXExcelFunctionDescriptors(this);
  }
  #endregion

  /// <summary>
  /// Initializes the <see href="ObroVik_MSO_ADXExcelFunctionCategory.htm">ADXExcelFunctionCategory</see> class.
  /// </summary>
  public ADXExcelFunctionCategory(System.ComponentModel.IContainer container) {
    ///
    /// Required for Windows.Forms class composition support
    ///
    container.Add(this);
    // InitializeComponent creates the descriptor collection, so FunctionDescriptors is non-null
    // from construction onward.
    InitializeComponent();
  }
  
  /// <summary>
  /// Initializes the <see href="ObroVik_MSO_ADXExcelFunctionCategory.htm">ADXExcelFunctionCategory</see> class.
  /// </summary>
  public ADXExcelFunctionCategory(){
    InitializeComponent();
  }
 
  /// <summary>
  /// The collection is disposed only on an explicit dispose (disposing true) and only the first
  /// time. The base Dispose runs on every call, including finalizer-path calls.
  /// </summary>
  protected override void Dispose(bool disposing) {
    if (disposing && !this.disposed) {
      this.disposed = true;
      functions.Dispose();
    }
    base.Dispose(disposing);
  }
  
  /// <summary>
  /// The setter pushes the new value to the descriptors present at the time of the assignment.
  /// Descriptors added to the collection afterwards are not updated by this setter.
  /// </summary>
  internal ObroVik.MSO.ADXXLLModule AddinModule {
    get { return this.addinModule; }
    set {
      this.addinModule = value;
      // This loop assigns the value as is, so setting null clears it on every current descriptor.
      for (int i = 0; i < this.FunctionDescriptors.Count; i++){
        this.FunctionDescriptors[i].AddinModule = this.addinModule;
      }
    }
  }

  /// <summary>
  /// Gets or sets the name of the category.
  /// </summary>
  [Localizable(true)]
  [Description("")]
  [DefaultValue("")]
  [Browsable(true)]
  public string CategoryName {
    get { return this.categoryName; }
    // No validation is done here, so null or duplicate names are accepted as they stand.
    set { this.categoryName = value; }
  }

  /// <summary>
  /// Returns a collection of <see href="ObroVik_MSO_ADXExcelFunctionDescriptor.htm">ADXExcelFunctionDescriptor</see> objects that represent the set of XLL functions belonging to a processed category.
  /// </summary>
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Editor("ObroVik.Design.ADXExcelCategoryCollectionEditor, ObroVik.Design.2005", 
    "System.Drawing.Design.UITypeEditor, System.Drawing")]
  [TypeConverter("ObroVik.Design.ADXExcelFunctionCollectionConverter, ObroVik.Design.2005")]
  [Browsable(true)]
  [Description("")]
  public ObroVik.MSO.ADXExcelFunctionDescriptors FunctionDescriptors {
    // This returns the same collection instance every time, and there is no setter, so callers
    // change its contents rather than replacing it.
    get { return this.functions; }
  }
}
}
