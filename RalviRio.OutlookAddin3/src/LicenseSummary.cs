/*
 * Presents a license as a fixed snapshot for callers. The constructor copies most values from a
 * License2 once, so later changes to that object show only through Info, BasicInfo and
 * EqualityInfo, which read it live. GetProductSpecificLicenseInfo builds built-in licenses for the
 * cloud and home editions and otherwise loads a signed license file from the application
 * directory. The file is protected with DPAPI at machine scope and an entropy string, and
 * WriteSignedLicense and LoadSignedLicense must use the same entropy for a round trip to work.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Win32;
using RalviRio.Core;
using RalviRio.Common;
using RalviRio.Common.Interfaces;
using RalviRio.Common.Types;

/// <summary>
/// LicenseSummary wraps a License2 object and provides a higher level of abstraction.
/// </summary>
internal sealed class LicenseSummary : LicenseBase
{
	public LicenseSummary( License2 license, bool isValid )
	{
		// _license must be assigned before GetIsUsable runs, because GetIsUsable reads the field.
		_license = license;
		_maxNamedUsers = license == null ? null : license.MaxNamedUsers;
		_isValid = isValid;
		// A summary built as invalid is always a limited trial, whatever the license itself says;
		// a null license is treated the same way.
		_effectiveIsLimitedTrial = !_isValid || license == null || license.EffectiveIsLimitedTrial;
		_supportExpiryDate = license == null ? null : license.SupportExpiryDate;
		_productKey = license == null ? null : license.ProductKey;
		_supportLevel = license == null ? null : license.SupportLevel;
		_isUsable = GetIsUsable();
		_customerName = license == null ? null : license.CustomerName;
		_validTo = license == null ? null : license.ValidTo;
		_machineName = license == null ? null : license.MachineName;
		// A missing license counts as a trial product key.
		_isTrialProductKey = license == null || license.IsServerTrialProductKey;
	}

	/// <summary>
	/// Returns a string that is a concatenation of string values.
	/// May return null
	/// </summary>
	public string Info
	{
		get
		{
			if ( _license == null )
				return string.Empty;

			// Returns an empty string only when there is no license. The license's own DisplayInfo
			// can still be null.
			return _license.DisplayInfo;				
		}
	}

	/// <summary>
	/// Returns a string that is a concatenation of string values.
	/// May return null
	/// </summary>
	public string BasicInfo
	{
		get
		{
			if ( _license == null )
				return string.Empty;

			return _license.BasicLicenseInfo;
		}
	}

	/// <summary>
	/// Returns a string that is a concatenation of string values.
	/// May return null
	/// </summary>
	public string EqualityInfo
	{
		get
		{
			if ( _license == null )
				return string.Empty;

			return _license.EqualityInfo;
		}
	}

	public bool Exists
	{
		get
		{
			return _license != null;
		}
	}

	public bool IsValid
	{
		get
		{
			return _isValid;
		}
	}

	public bool IsUsable
	{
		get
		{
			return _isUsable;
		}
	}

	private bool GetIsUsable()
	{
		if ( _license == null )
		{
			return false;
		}

		// Usable is broader than valid. Expired, not-yet-started and host-mismatch licenses still
		// count as usable, while broken or foreign ones do not. Any other status makes the
		// constructor throw.
		switch ( _license.ValidateLicense() )
		{
			case License2.LicenseStatus.LicenseValid:
			case License2.LicenseStatus.HostnameDoesNotMatch:
			case License2.LicenseStatus.LicenseNotYetStarted:
			case License2.LicenseStatus.LicenseExpired:
				return true;

			case License2.LicenseStatus.InvalidSignature:
			case License2.LicenseStatus.FormatError:
			case License2.LicenseStatus.VersionDoesNotMatch:
			case License2.LicenseStatus.InvalidProductKey:
				return false;
		}

		throw new InvalidOperationException( "unknown license validation result" );
	}

	public int? MaxNamedUsers
	{
		get
		{
			return _maxNamedUsers;
		}
	}

	/// <summary>
	/// Returns true if the license is shareware, or a MSLicenseV3 trial license, or a licence that's not valid
	/// otherwise returns false.
	/// </summary>
	public bool EffectiveIsLimitedTrial
	{
		get
		{
			return _effectiveIsLimitedTrial;
		}
	}

	public DateTime? SupportExpiryDate
	{
		get
		{
			return _supportExpiryDate;
		}
	}

	public string ProductKey
	{
		get
		{
			return _productKey;
		}
	}

	public string SupportLevel
	{
		get
		{
			return _supportLevel;
		}
	}

	public string CustomerName
	{
		get
		{
			return _customerName;
		}
	}

	public string MachineName
	{
		get
		{
			return _machineName;
		}
	}

	public DateTime? ValidTo
	{
		get
		{
			return _validTo;
		}
	}

	public bool IsTrialProductKey
	{
		get
		{
			return _isTrialProductKey;
		}
	}

	public static LicenseBase GetProductSpecificLicenseInfo( ProductType productType )
	{
		// The service provider and home editions get built-in licenses marked valid without
		// touching the file. Every other product type reads the signed license file.
		switch ( productType )
		{
			case ProductType.ServiceProviderEdition:
				return CreateCloudEdition();

			case ProductType.Home:
				return CreateHome();

			default:
				return Load();
		}
	}

	public static bool TryGetMSLicenseV3InfoUnsafe( out License2 license )
	{
		try
		{
			// Tries the encrypted format first and, on a CryptographicException, re-reads the file
			// as plain UTF-8 text. An exception from the second attempt propagates. The return
			// value reports only whether a license object was produced, not whether it is valid.
			LoadSignedLicense( out license );
		}
		catch ( CryptographicException )
		{
			// decryption failure?
			LoadSignedLicense( out license, false );
		}

		return license != null;
	}

	private static LicenseSummary Load()
	{
		License2 license;
		// A license that exists but does not validate, for example an expired one, yields a
		// summary with isValid false but possibly IsUsable true.
		bool isValid = LoadSignedLicense( out license );
		return new LicenseSummary( license, isValid );
	}

	private static LicenseSummary CreateCloudEdition()
	{
		return new LicenseSummary( License2.CreateCloudEdition(), true );
	}

	private static LicenseSummary CreateHome()
	{
		return new LicenseSummary( License2.CreateHome(), true );
	}

	private static string GetSignedLicensePath()
	{
		return System.IO.Path.Combine( MSEnv.AppDir, "RalviRioServer.lic" );
	}

	private static bool LoadSignedLicense( out License2 MSLicense, bool encrypted = true )
	{
		MSLicense = null;

		//load signed license from file
		string licenseFile = GetSignedLicensePath();
		if ( !System.IO.File.Exists( licenseFile ) )
		{
			// A missing file is not an error: the result is false and the license is null.
			return false;
		}
		else
		{
			string licenseString;
			if ( encrypted )
			{
				var bytes = System.IO.File.ReadAllBytes( licenseFile );
				// Machine-scope DPAPI means the file decrypts only on the machine that wrote it;
				// the entropy must match the string used in WriteSignedLicense.
				bytes = ProtectedData.Unprotect( bytes, Encoding.UTF8.GetBytes( "LICENSE-ENTROPY-PLACEHOLDER" ), DataProtectionScope.LocalMachine );
				licenseString = Encoding.UTF8.GetString( bytes );
			}
			else
			{
				licenseString = System.IO.File.ReadAllText( licenseFile, Encoding.UTF8 );
			}

			MSLicense = new License2();
			MSLicense.FromString( licenseString );

			// Only LicenseValid counts as success here. Every other status still returns the
			// parsed license through the out parameter.
			return MSLicense.ValidateLicense() == License2.LicenseStatus.LicenseValid;
		}
	}

	public static void WriteSignedLicense( string info )
	{
		// Empty text and the single "*" are rejected before any file is touched.
		if ( string.IsNullOrEmpty( info ) || ( info == "*" ) )
		{
			throw new ArgumentException( "info" );
		}

		// The old file is removed first, so if encryption or the write fails, no license file is
		// left behind.
		System.IO.File.Delete( GetSignedLicensePath() );

		//Write LicenseV3 License File
		var bytes = Encoding.UTF8.GetBytes( info );
		bytes = ProtectedData.Protect( bytes, Encoding.UTF8.GetBytes( "LICENSE-ENTROPY-PLACEHOLDER" ), DataProtectionScope.LocalMachine );
		System.IO.File.WriteAllBytes( GetSignedLicensePath(), bytes );
	}

	public static readonly int SoonExpiringDaysLicense = 7;
	public static readonly int SoonExpiringDaysSupport = 30;

	private License2 _license;
	private int? _maxNamedUsers;
	private bool _isValid;
	private bool _isUsable;
	private bool _effectiveIsLimitedTrial;
	private DateTime? _supportExpiryDate;
	private string _productKey;
	private string _supportLevel;
	private string _customerName;
	private DateTime? _validTo;
	private string _machineName;
	private readonly bool _isTrialProductKey;
}
