/// <summary>
/// Where a setting of a SettingsBase class is kept: in its property set, or in the registry of
/// the machine (HKLM) or of the user (HKCU). Unknown means the class-level attribute decides.
/// </summary>
internal enum SettingLocation
{
	Unknown,
	PropertySet,
	HKLM,
	HKCU,
}
