using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using RalviRio.Common;

/// <summary>
/// Allows to prevent/enable taskbar pinning and allows to specify the process shortcut's display and file name.
/// </summary>
/// <remarks>
/// The settings are applied via the extended property store that's provided by Windows.
/// </remarks>
internal sealed class TaskBarPinner {

    public static readonly string Client = "RalviRio.RalviRio.Client";

	/// <summary>
	/// The application will not be pinnable.
	/// </summary>
	public static readonly PropertyKey PreventPinning = PropertyKey.Create(new Guid("{9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3}"), 9);

	/// <summary>
	/// Override the auto generated AppUserModelID.
	/// </summary>
	public static readonly PropertyKey AppUserModelId = PropertyKey.Create(new Guid("{9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3}"), 5);

	/// <summary>
	/// The command line when launching the application to represent the window.
	/// </summary>
	public static readonly PropertyKey RelaunchCommand = PropertyKey.Create(new Guid("{9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3}"), 2);

    /// <summary>
    /// The string resource to use as shortcut display name.
    /// </summary>
	public static readonly PropertyKey RelaunchDisplayNameResource = PropertyKey.Create(new Guid("{9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3}"), 4);

    /// <summary>
    /// The icon resource to use for the shortcut.
    /// </summary>
	public static readonly PropertyKey RelaunchIconResource = PropertyKey.Create(new Guid("{9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3}"), 3);

	/// <summary>
	/// Compared by reference, so only these two instances identify a mode.
	/// </summary>
	private static readonly object PreventPinningMarker = new object();
	private static readonly object EnablePinningMarker = new object();
	
	
	// Stores the pinning mode already applied to each form so a form can not be switched to the other mode.
	private static readonly ConditionalWeakTable<Form, object> _configuredWindows = new ConditionalWeakTable<Form, object>();
	
	private static string _applicationId;
	private static string _displayNameResource;
	private static string _relaunchCommand;
	private static string _relaunchIconResource;
	private static bool _configureLocked;

	/// <summary>
	/// Returns true if <see cref="ConfigureApplicationTaskBarPinning"/> has been called.
	/// </summary>
	public static bool IsConfigured {
		get {
			// All four fields are set together, so checking one suffices.
			return _applicationId != null;
		}
	}

	public static void ConfigureApplicationTaskBarPinning(string applicationId, string displayNameResource, string relaunchCommand, string relaunchIconResource) {
		
		// Also set by LockConfiguration; if that runs first, configuring is impossible and every
		// per-form call throws.
		if (_configureLocked) {
			throw new InvalidOperationException("You can not configure pinning twice or after you created a MSForm.");
		}
		
		// Arguments are checked before the native call, so a null argument leaves the process ID
		// unchanged.
		if (applicationId == null)
			throw new ArgumentNullException("applicationId");
		if (displayNameResource == null)
			throw new ArgumentNullException("displayNameResource");
		if (relaunchCommand == null)
			throw new ArgumentNullException("relaunchCommand");
		if (relaunchIconResource == null)
			throw new ArgumentNullException("relaunchIconResource");

		// Sets the process-wide ID that groups this process's windows on the taskbar.
		ShellNative.SetCurrentProcessExplicitAppUserModelID(applicationId);

		_applicationId = applicationId;
		_displayNameResource = displayNameResource;
		_relaunchCommand = relaunchCommand;
		_relaunchIconResource = relaunchIconResource;
		
		_configureLocked = true;
	}
	
	public static void PreventTaskBarPinning(Form window)
	{
		AssertConfigured();

		// Marked before the properties are written, so a form can never switch modes; repeating
		// the same mode rewrites them.
		MarkPinningMode(window, PreventPinningMarker);

		// Reads Form.Handle, which creates the native window if it does not exist yet.
		WindowPropertyStore propertyStore = new WindowPropertyStore(window);
		propertyStore.SetBoolValue(PreventPinning, true);
		// Uses the process ID so the window groups with the rest of the process.
		propertyStore.SetStringValue(AppUserModelId, _applicationId);
	}

	/// <summary>
	/// Configures the given <see cref="Form"/> so it will appear as a separate taskbar button and allows pinning.
	/// </summary>
	public static void ConfigureFormTaskBarPinning(Form form)
	{
		AssertConfigured();

		InternalConfigureFormTaskBarPinning(
			form, 
			_applicationId, 
			_displayNameResource, 
			_relaunchCommand, 
			_relaunchIconResource
		);
	}

	private static void InternalConfigureFormTaskBarPinning(Form form, string applicationId, string displayNameResource, string relaunchCommand, string relaunchIconResource)
	{
		MarkPinningMode(form, EnablePinningMarker);
		
		WindowPropertyStore propertyStore = new WindowPropertyStore(form);

		// Written explicitly so the window is pinnable; the relaunch values tell the taskbar how
		// to start the application from a pinned button.
		propertyStore.SetBoolValue(PreventPinning, false);
		propertyStore.SetStringValue(AppUserModelId, applicationId);

		propertyStore.SetStringValue(RelaunchDisplayNameResource, displayNameResource);
		propertyStore.SetStringValue(RelaunchCommand, relaunchCommand);
		propertyStore.SetStringValue(RelaunchIconResource, relaunchIconResource);
	}

	private static void MarkPinningMode(Form window, object pinningMarker) {
		object value;
		// Keys are held weakly, so entries for collected forms drop out.
		if (_configuredWindows.TryGetValue(window, out value)) {
			if (value != pinningMarker) {
				// Thrown for a switch in either direction.
				throw new InvalidOperationException("Already disabled pinning.");
			}
		}
		else {
			_configuredWindows.Add(window, pinningMarker);
		}
	}

	private static void AssertConfigured()
	{
		if (!IsConfigured) {
			throw new InvalidOperationException("Not configured yet. Use ConfigureApplicationTaskBarPinning first.");
		}
	}

	[System.Security.SuppressUnmanagedCodeSecurity]
	internal static class ShellNative
	{
		[DllImport("shell32.dll", SetLastError = false)]
		internal static extern int SetCurrentProcessExplicitAppUserModelID([MarshalAs(UnmanagedType.LPWStr)] string AppID);

	}

	/// <summary>
	/// Allows to disable changes.
	/// </summary>
	public static void LockConfiguration() {
		// Only blocks later configuration; it configures nothing.
		_configureLocked = true;
	}
	
	
}

/// <summary>
/// Defines a Property Key for use with the Shell's Property System.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
internal struct PropertyKey
{
	// shell4.h
	private Guid formatId; // GUID
	/// <summary>
	/// Passed by reference to native code, so field order and types must stay as they are.
	/// </summary>
	private int propertyId; // DWORD
	
    public Guid FormatId { get { return formatId; } set { formatId = value; } }
    public int PropertyId { get { return propertyId; } set { propertyId = value; } }

    /// <summary>
    /// Creates a PropertyKey instance.
    /// </summary>
    public static PropertyKey Create(Guid formatId, int propertyId)
    {
        return new PropertyKey
        {
            FormatId = formatId,
            PropertyId = propertyId
        };
    }
}

/// <summary>
/// Provides a small wrapper around the native PropertyStore which is available since Windows 7.
/// </summary>
internal sealed class WindowPropertyStore {
	private IWindowPropertyStore store;

	public WindowPropertyStore(Form window)
	{
		// Passed as riid; the returned store is typed as IWindowPropertyStore, so the two must
		// correspond.
		Guid StorePropertyId = new Guid("886d8eeb-8cf2-4446-8d02-cdba1dbdcf99");
		WindowShellNative.SHGetPropertyStoreForWindow(window.Handle, ref StorePropertyId, out store);
	}

	/// <summary>
	/// Sets a string property value.
	/// </summary>
	public void SetStringValue(PropertyKey propertyKey, string value)
	{
		// Disposed right after SetValue returns.
		using (PropertyValue propertyValue = new PropertyValue()) {
			propertyValue.Value = value;
			store.SetValue(ref propertyKey, propertyValue);
		}
	}

	/// <summary>
	/// Sets a boolean property value.
	/// </summary>
	public void SetBoolValue(PropertyKey propertyKey, bool value)
	{
		using (PropertyValue propertyValue = new PropertyValue()) {
			propertyValue.Value = value;
			store.SetValue(ref propertyKey, propertyValue);
		}
	}

	/// <summary>
	/// The caller owns the returned value and must dispose it.
	/// </summary>
	internal PropertyValue GetValue(PropertyKey propertyKey) {
		PropertyValue propertyValue;
		store.GetValue(ref propertyKey, out propertyValue);

		return propertyValue;
	}


	[System.Security.SuppressUnmanagedCodeSecurity]
	internal static class WindowShellNative
	{
		[DllImport("shell32.dll", SetLastError = true)]
		internal static extern int SHGetPropertyStoreForWindow(
			IntPtr handle, 
			ref Guid riid,
			[Out] out IWindowPropertyStore propertyStore);
	}
}
