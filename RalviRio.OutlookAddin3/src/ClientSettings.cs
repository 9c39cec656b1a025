using RalviRio.Common.Types;
using Microsoft.Win32;

internal sealed class ClientSettings : ClientSettingsBase
{
	protected override string SubKey
	{
		get
		{
			// Portable Home installs use a subkey named after AppInfo.UniqueID() under "Client
			// Settings", so each portable copy keeps separate settings.
			string result = "Client Settings";
			if ( AppInfo.ProductType == ProductType.Home && PortableMode.IsPortable )
				result = RegistryHelper.Combine( result, AppInfo.UniqueID() );
			return result;
		}
	}

	#region Singleton implementation

	/// <summary>
	/// Singleton pattern implementation.
	/// </summary>
	private static ClientSettings instance = null;


	/// <summary>
	/// Constructor is private in order to prevent clients from creating instances of this class directly.
	/// </summary>
	private ClientSettings()
	{
	}

	/// <summary>
	/// Singleton pattern implementation.
	/// </summary>
	public static ClientSettings Instance
	{
		get
		{
			if ( instance == null )
				instance = new ClientSettings();

			return instance;
		}
	}

	#endregion

	public static readonly string MainWindowPositionName = "Last Main Window Position";
	public static readonly string MainWindowVertSplitterName = "Last Main Window Vert Splitter";
	public static readonly string LastHomeBackupTargetName = "Home Backup To FS Last Target";
	public static readonly string LastMUAName = "Last MUA";
	public static readonly string LastSaveAsFileExtensionName = "Last Save As File Extension";
	public static readonly string TerminalExpandedKey = "TerminalProgressDialogs";
}
