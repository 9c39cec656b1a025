namespace ObroVik.MSO
{
	#region Using directives

	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using ObroVik.Projects.Common;
	using System.Reflection;
	using Microsoft.Win32;
	#endregion

	#region ADXXLLAdditionalModule
	/// <summary>
	/// Represents the MSO additional module.
	/// </summary>
	[
	Guid("8DE38662-25AD-4fe3-AD64-30DC2747940F"),
	ToolboxItem(false),
	Designer("ObroVik.Design.XLLContainerDesigner, ObroVik.Design.2005", typeof(IRootDesigner))
	]
	public class ADXXLLAdditionalModule : System.ComponentModel.Component
	{
		private bool disposed = false;
		private string description = "";
		private string moduleName = "";
		#region Private vars

		private ADXXLLModule mainModule;
		#endregion

		#region Constructor & destructor
		/// <summary>
		///  Initializes a new instance of the <see cref="ADXXLLAdditionalModule"/> class. 
		/// </summary>
		public ADXXLLAdditionalModule()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		///  Allows an <see cref="ADXXLLAdditionalModule"/> to attempt to free resources and perform
		///  other cleanup operations before it is reclaimed by garbage collection.
		/// </summary>
		~ADXXLLAdditionalModule()
		{
			// The finalizer calls the public Dispose(), which passes disposing as true, so the
			// container cleanup below runs on the finalizer thread as well.
			Dispose();
		}

		/// <summary>
		/// Releases resources held by the object. Called by the designer.
		/// </summary>
		/// <param name="disposing">If true, called from the IDisposable.Dispose method.
		/// If false, invoked by the runtime from inside the object's finalizer. </param>
		protected override void Dispose(bool disposing)
		{
			// Checks that this resource has not been disposed.
			if(disposing && !disposed)			
			{
				// Notes that this is disposed already.
				disposed = true;
				// GetContainer returns null in this class; only an override that supplies a
				// container triggers the cleanup below.
				if(GetContainer() != null)
				{
				// The loop always removes and disposes index 0, so it ends only when Remove
				// shrinks the collection. An exception from one component is swallowed so the
				// remaining components still get processed.
				while (GetContainer().Components.Count > 0)
				{
					try
					{
						System.ComponentModel.IComponent item = GetContainer().Components[0];
						GetContainer().Remove(item);
						item.Dispose();
					}
					catch{}
				}
				GetContainer().Dispose();
				}
				
			}
			base.Dispose(disposing);					  
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
		}
		#endregion

		internal virtual void InitializeComponents()
		{
		}

		#region Public properties

		/// <summary>
		/// Returns the additional module description.
		/// </summary>
		/// <value>A <see cref="System.String"/> that represents the additional module description.</value>
		[Localizable(true), 
		DefaultValue(""), 
		Browsable(true), 
		Description("Returns the additional module description."), 
		RefreshProperties(RefreshProperties.Repaint)]
		public string Description
		{
			get{ return this.description;}
			set
			{this.description = value;}
		}

		/// <summary>
		/// Returns the additional module name.
		/// </summary>
		/// <value>A <see cref="System.String"/> that represents the additional module name.</value>
		[Localizable(true), 
		DefaultValue(""), 
		Browsable(true), 
		Description("Returns the additional module name."), 
		RefreshProperties(RefreshProperties.Repaint)]
		public string ModuleName
		{ 
			get{ return this.moduleName;} 
			set
			{if (value != string.Empty && value != null) {this.moduleName = value;}}
		}

		/// <summary>
		/// Returns the add-in module instance.
		/// </summary>
		/// <value>A <see cref="ObroVik.MSO.ADXXLLModule"/> that represents the parent add-in module instance.</value>
		[Browsable(false), 
		Description("Returns the add-in module instance.")]
		public ADXXLLModule MainModule
		{ get{ return this.mainModule;} }

		#endregion

		#region Public virtual methods

		/// <summary>
		/// Gets the additional module container.
		/// </summary>
		/// <returns>An <see cref="System.ComponentModel.IContainer"/> that represents the additional module container.</returns>
		public virtual System.ComponentModel.IContainer GetContainer()
		{
			return null;
		}

		#endregion

		#region Internal virtual methods

		internal virtual void SetMainModule(ADXXLLModule module)
		{
			this.mainModule = module;
		}
		#endregion

		#region Events

		/// <summary>
		/// Occurs once during a session, when Excel checks the add-in's interface for the first time.
		/// </summary>
		[System.ComponentModel.Description("Occurs once during a session, when Excel checks the add-in's interface for the first time.")]
		public event System.EventHandler OnInitialize;

		/// <summary>
		/// Occurs when the add-in is loaded either on Excel startup or via the Add-in Manager dialog.
		/// </summary>
		[System.ComponentModel.Description("Occurs when the add-in is loaded either on Excel startup or via the Add-in Manager dialog.")]
		public event System.EventHandler OnOpen;

		/// <summary>
		/// Occurs whenever Excel closes down or the add-in is unloaded via the Add-in Manager dialog.
		/// </summary>
		[System.ComponentModel.Description("Occurs whenever Excel closes down or the add-in is unloaded via the Add-in Manager dialog.")]
		public event System.EventHandler OnClose;

		/// <summary>
		/// Occurs when the add-in is loaded via the Add-in Manager dialog.
		/// </summary>
		[System.ComponentModel.Description("Occurs when the add-in is loaded via the Add-in Manager dialog.")]
		public event System.EventHandler OnAdd;

		/// <summary>
		/// Occurs when the add-in is unloaded via the Add-in Manager dialog.
		/// </summary>
		[System.ComponentModel.Description("Occurs when the add-in is unloaded via the Add-in Manager dialog.")]
		public event System.EventHandler OnRemove;

		/// <summary>
		/// Occurs whenever Excel closes down or the add-in is unloaded via the Add-ins dialog.
		/// </summary>
		[System.ComponentModel.Description("Occurs whenever Excel closes down or the add-in is unloaded via the Add-ins dialog.")]
		public event System.EventHandler OnFree;

		/// <summary>
		/// Occurs when the Add-ins dialog is opened in Excel.
		/// </summary>
		[System.ComponentModel.Description("Occurs when the Add-ins dialog is opened in Excel.")]
		public event System.EventHandler OnShowAddinManager;

		/// <summary>
		/// Occurs before a function is registered. Allows you to decide if you need to register the function.
		/// </summary>
		[System.ComponentModel.Description("Occurs before a function is registered. Allows you to decide if you need to register the function.")]
		public event ObroVik.MSO.ADXExcelFunctionAdd_EventHandler OnBeforeFunctionAdd;
		#endregion

		#region Marshalling events

		#region DoOnInitialize
		/// <summary>
		/// Each DoOn* method raises its event only when handlers are attached. Handler exceptions
		/// are wrapped and reported through the main module instead of reaching the caller, so
		/// mainModule must be set before any event fires.
		/// </summary>
		internal void DoOnInitialize()
		{
			if(OnInitialize != null)
			{
				try
				{
					OnInitialize(this, System.EventArgs.Empty);
				}
				catch (System.Exception ex)
				{
					this.mainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		#endregion
		#region DoOnOpen
		internal void DoOnOpen()
		{
			if(OnOpen != null)
			{
				try
				{
					OnOpen(this, System.EventArgs.Empty);
				}
				catch (System.Exception ex)
				{
					this.mainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		#endregion
		#region DoOnClose
		internal void DoOnClose()
		{
			if(OnClose != null)
			{
				try
				{
					OnClose(this, System.EventArgs.Empty);
				}
				catch (System.Exception ex)
				{
					this.mainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		#endregion
		#region DoOnAdd
		internal void DoOnAdd()
		{
			if(OnAdd != null)
			{
				try
				{
					OnAdd(this, System.EventArgs.Empty);
				}
				catch (System.Exception ex)
				{
					this.mainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		#endregion
		#region DoOnRemove
		internal void DoOnRemove()
		{
			if(OnRemove != null)
			{
				try
				{
					OnRemove(this, System.EventArgs.Empty);
				}
				catch (System.Exception ex)
				{
					this.mainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		#endregion
		#region DoOnFree
		internal void DoOnFree()
		{
			if(OnFree != null)
			{
				try
				{
					OnFree(this, System.EventArgs.Empty);
				}
				catch (System.Exception ex)
				{
					this.mainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		#endregion
		#region DoOnShowAddinManager
		internal void DoOnShowAddinManager()
		{
			if(OnShowAddinManager != null)
			{
				try
				{
					OnShowAddinManager(this, System.EventArgs.Empty);
				}
				catch (System.Exception ex)
				{
					this.mainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		#endregion
		#region DoOnBeforeFunctionAdd
		/// <summary>
		/// Returns false only when a handler sets Cancel. With no handlers, or when a handler
		/// throws, the function is still registered.
		/// </summary>
		internal bool DoOnBeforeFunctionAdd(MethodInfo mi)
		{
			if(OnBeforeFunctionAdd != null)
			{
				try
				{
					ADXExcelFunctionAddEventArgs ev = new ADXExcelFunctionAddEventArgs(mi);
					OnBeforeFunctionAdd(this, ev);
					return !ev.Cancel;
				}
				catch (System.Exception ex)
				{
					this.mainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
			return true;
		}
		#endregion

		#endregion

		#region Registration
		/// <summary> 
		/// Required method for registration
		/// </summary>
		[ComRegisterFunction]
		public static void RegisterModuleInternal(Type t)
		{
			// Set by the WOW64 check below; when true, the type is also registered in the registry
			// view opposite to the one the keys first target.
			bool shouldRegisterFor64BitSwitch = false;
			bool bMoveAssemblyDueToACommercialRelease = false;
			ADXRegistryKey keysToRegister = null;
			ADXRegistryKey typelibKey = null;
			ADXRegistryKey classesKey = null;

			try
			{
				bool bSwitchForced = true;
				// bSwitchForced starts true and is passed by reference, so the call may clear it.
				// When it stays true, the 32-bit keys are chosen below; when cleared, the 64-bit
				// keys are chosen.
				shouldRegisterFor64BitSwitch = ObroVik.Projects.Common.Utilities.CheckSystemWow64Support(ref bSwitchForced);

				ADXRegistry HKCU = ADXRegistry.CurrentUser;
				using (ADXRegistry guidsKey = HKCU.OpenKey(
					@"Software\Classes\CLSID\" + t.GUID.ToString("B"), true))
				{
					// A missing per-user CLSID key for this type selects the ClassesRoot keys
					// instead of the per-user Software\Classes key, and the same flag goes on to
					// RegisterType.
					if (guidsKey.CurrentKey == null)
						bMoveAssemblyDueToACommercialRelease = true;
				}

				if (bMoveAssemblyDueToACommercialRelease)
				{
					if (!bSwitchForced)
					{
						keysToRegister = ADXRegistry.CurrentUser64;
						classesKey = ADXRegistry.ClassesRoot64;
						typelibKey = ADXRegistry.LocalMachine64;
					}
					else
					{
						keysToRegister = ADXRegistry.CurrentUser32;
						classesKey = ADXRegistry.ClassesRoot32;
						typelibKey = ADXRegistry.LocalMachine32;
					}
				}
				else
				{
					if (!bSwitchForced)
					{
						keysToRegister = ADXRegistry.CurrentUser64;
						typelibKey = ADXRegistry.LocalMachine64;
						// Only this branch and its 32-bit twin open a subkey; the other branch
						// uses the root keys directly. Either way, the finally block disposes of
						// whatever was assigned.
						classesKey = ADXRegistry.CurrentUser64.OpenSubKey(@"Software\Classes", true);
					}
					else
					{
						keysToRegister = ADXRegistry.CurrentUser32;
						typelibKey = ADXRegistry.LocalMachine32;
						classesKey = ADXRegistry.CurrentUser32.OpenSubKey(@"Software\Classes", true);
					}
				}

				bool bMoveFurther = false;
				// The loop runs at most twice. The first pass registers the type for the other
				// view and swaps the keys' platform; the second pass only clears the flag. Without
				// the 64-bit switch, a single pass does nothing.
				do
				{
					if (shouldRegisterFor64BitSwitch && !bMoveFurther)
					{
						bMoveFurther = true;
						// RegisterType receives the hive opposite to classesKey's current target,
						// so a 64-bit key yields a 32-bit registration and the reverse. The check
						// must come before SwapPlatform below flips the key.
						if (classesKey.TargetRegistryHive == ADXTargetRegistryHive.trh64Bits)
						{
							ObroVik.Projects.Common.Utilities.Instance.RegisterType(t, true, bMoveAssemblyDueToACommercialRelease, ADXTargetRegistryHive.trh32Bits, false);
						}
						else
						{
							ObroVik.Projects.Common.Utilities.Instance.RegisterType(t, true, bMoveAssemblyDueToACommercialRelease, ADXTargetRegistryHive.trh64Bits, false);
						}
						// Swapping all three keys keeps them pointing at the same registry view
						// once the loop ends.
						if (classesKey != null)
							classesKey.SwapPlatform();
						if (typelibKey != null)
							typelibKey.SwapPlatform();
						if (keysToRegister != null)
							keysToRegister.SwapPlatform();
					}
					else
					{
						bMoveFurther = false;
					}
				}
				while (bMoveFurther);
			}
			finally
			{
				if (classesKey != null)
					classesKey.Dispose();
				if (typelibKey != null)
					typelibKey.Dispose();
				if (keysToRegister != null)
					keysToRegister.Dispose();
			}
		
		}

		/// <summary> 
		/// Required method for unregistration
		/// </summary>
		[ComUnregisterFunction]
		public static void UnregisterModuleInternal(Type t)
		{
			bool shouldRegisterFor64BitSwitch = false;
			bool bMoveAssemblyDueToACommercialRelease = false;
			ADXRegistryKey keysToUnregister = null;
			ADXRegistryKey typelibKey = null;
			ADXRegistryKey classesKey = null;

			try
			{
				bool bSwitchForced = true;
				// The selection below mirrors RegisterModuleInternal, so unregistration targets
				// the same keys that registration chose.
				shouldRegisterFor64BitSwitch = ObroVik.Projects.Common.Utilities.CheckSystemWow64Support(ref bSwitchForced);

				ADXRegistry HKCU = ADXRegistry.CurrentUser;
				using (ADXRegistry guidsKey = HKCU.OpenKey(
					@"Software\Classes\CLSID\" + t.GUID.ToString("B"), true))
				{
					if (guidsKey.CurrentKey == null)
						bMoveAssemblyDueToACommercialRelease = true;
				}				

				if (bMoveAssemblyDueToACommercialRelease)
				{
					if (!bSwitchForced)
					{
						keysToUnregister = ADXRegistry.CurrentUser64;
						classesKey = ADXRegistry.ClassesRoot64;
						typelibKey = ADXRegistry.LocalMachine64;
					}
					else
					{
						keysToUnregister = ADXRegistry.CurrentUser32;
						classesKey = ADXRegistry.ClassesRoot32;
						typelibKey = ADXRegistry.LocalMachine32;
					}
				}
				else
				{
					if (!bSwitchForced)
					{
						keysToUnregister = ADXRegistry.CurrentUser64;
						typelibKey = ADXRegistry.LocalMachine64;
						classesKey = ADXRegistry.CurrentUser64.OpenSubKey(@"Software\Classes", true);
					}
					else
					{
						keysToUnregister = ADXRegistry.CurrentUser32;
						typelibKey = ADXRegistry.LocalMachine32;
						classesKey = ADXRegistry.CurrentUser32.OpenSubKey(@"Software\Classes", true);
					}
				}

				bool bMoveFurther = false;
				do
				{
					// Here the order is reversed relative to registration: the first pass swaps
					// the keys' platform, and the second pass unregisters using the swapped
					// classesKey hive. That is the same opposite view that registration wrote to.
					if (shouldRegisterFor64BitSwitch && !bMoveFurther)
					{
						bMoveFurther = true;
						if (classesKey != null)
							classesKey.SwapPlatform();
						if (typelibKey != null)
							typelibKey.SwapPlatform();
						if (keysToUnregister != null)
							keysToUnregister.SwapPlatform();
					}
					else
					{
						bMoveFurther = false;
						// Without the 64-bit switch, the single pass unregisters nothing.
						if (shouldRegisterFor64BitSwitch)
						{
							ObroVik.Projects.Common.Utilities.Instance.UnregisterType(t, bMoveAssemblyDueToACommercialRelease, classesKey.TargetRegistryHive, false);
						}
					}
				}
				while (bMoveFurther);
			}
			finally
			{
				if (classesKey != null)
					classesKey.Dispose();
				if (typelibKey != null)
					typelibKey.Dispose();
				if (keysToUnregister != null)
					keysToUnregister.Dispose();
			}
		}
		#endregion
	}
	#endregion
}
