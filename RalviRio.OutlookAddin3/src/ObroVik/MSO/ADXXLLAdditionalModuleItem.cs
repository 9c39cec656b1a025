namespace ObroVik.MSO
{
	#region Using directives

	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	#endregion

	/// <summary>
	/// Represents the additional module collection item.
	/// </summary>
	[
	ComVisible(false), 
	ToolboxItem(false), 
	DesignTimeVisible(false)
	]
	public sealed class ADXXLLAdditionalModuleItem : System.ComponentModel.Component
	{
		private bool disposed = false;
		#region Private vars

		private ADXXLLAdditionalModuleCollection collection;
		private ADXXLLAdditionalModule module;
		private string moduleProgId = string.Empty;
		private string assemblyPath = string.Empty;
		private bool enabled = true;

		#endregion

		#region Constructors	
		/// <summary>
		/// Initializes a new instance of the <see cref="ADXXLLAdditionalModuleItem"/> class.
		/// </summary>
		public ADXXLLAdditionalModuleItem(System.ComponentModel.IContainer container)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ADXXLLAdditionalModuleItem"/> class.
		/// </summary>
		public ADXXLLAdditionalModuleItem()
		{
			InitializeComponent();
		}

		/// <summary>
		///  Releases resources held by the object. Called by the designer.
		/// </summary>
		/// <param name="disposing">If true, called from the IDisposable.Dispose method.
		/// If false, invoked by the runtime from inside the object's finalizer. </param>
		protected override void Dispose( bool disposing )
		{
			// Checks that this resource has not been disposed.
			if(disposing && !disposed)			
			{
				// Notes that this is disposed already.
				disposed = true;
				// Removing the item from its collection first means the collection no longer holds
				// a disposed item. The owned module is then disposed with it.
				if(collection != null)
					this.collection.Remove(this);
				if(module != null)
					this.module.Dispose();
			}
			base.Dispose( disposing );					  
		}

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Returns the ProgID of the additional module.
		/// </summary>
		/// <value>A <see cref="System.String"/> that represents the ProgID of the additional module.</value>
		[Editor("ObroVik.Design.ADXProgIdEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005")]
		[Browsable(true), 
		DefaultValue(""), 
		Description("Returns the ProgID of the additional module.")]
		public string ModuleProgID
		{
			get{return this.moduleProgId;}	
			set{ this.moduleProgId = value;}	
		}

		/// <summary>
		/// Returns the path of the additional assembly.
		/// </summary>
		/// <value>A <see cref="System.String"/> that represents the path of the additional assembly.</value>
		[Browsable(false), 
		DefaultValue(""), 
		Description("Returns the path of the additional assembly.")]
		public string AssemblyPath
		{
			get{return this.assemblyPath;}	
			set{this.assemblyPath = value;}	
		}

		/// <summary>
		/// Returns or sets whether the module is used.
		/// </summary>
		[
		DefaultValue(true), 
		Description("Returns or sets whether the module is used."), 
		Browsable(true)
		]
		public bool Enabled
		{
			get {return this.enabled;}
			set {this.enabled = value;}
		}
		#endregion

		#region Internal properties
		[Browsable(false)]
		public ADXXLLAdditionalModule Module
		{ get{ return this.module;} }

		/// <summary>
		/// The owning collection sets the module and collection through these internal setters; the
		/// public properties are read-only.
		/// </summary>
		internal void SetModule(ADXXLLAdditionalModule module)
		{
			this.module = module;
		}
		#endregion
		#region Internal properties

		[Browsable(false)]
		public ADXXLLAdditionalModuleCollection Collection
		{ get{ return this.collection;} }

		internal void SetCollection(ADXXLLAdditionalModuleCollection collection)
		{
			this.collection = collection;
		}
		#endregion
	}
}
