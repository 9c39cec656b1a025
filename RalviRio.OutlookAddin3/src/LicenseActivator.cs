/*
 * Turns a product key into license text through the activation site, and asks the site whether an
 * installed license needs replacing. ActivateLicense parses the key with ProductKeyParser. 'T'
 * keys take the trial path, which pings the trial endpoint and builds a License2 locally. Other
 * types take the download path, which confirms with the user and fetches license text from the URL
 * GetDownloadUrlM builds. ActivateLicenseTypeMNonUI fetches that URL without dialogs. Download
 * failures are logged and returned as null, and update-check failures as false.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RalviRio.Common;
using RalviRio.Common.Progress;

internal static class LicenseActivator
{
  /// <summary>
  /// Built once, on first use of the class, so its lang value is the UI culture of the thread that
  /// first touches the class.
  /// </summary>
  public static readonly string ManualActivationWebsite = RalviRioUrlBuilder.CreateHomePageGo("activate").ToUrlString();

  /// <summary>
  /// Returns license text or null; a key that fails to parse gives null, and
  /// suppressConfirmationRequest only affects the download path.
  /// </summary>
  public static string ActivateLicense(
    IWin32Window owner,
    string productKey,
    string customerName,
    string machineName,
    string version,
    string operatingSystemDisplayName,
    bool suppressConfirmationRequest = false)
  {
    char type;
    byte[] data;
    if ( !ProductKeyParser.ParseProductKey( productKey, out type, out data ) )
      return (string) null;
    if ( type == 'T' )
      return LicenseActivator.ActivateLicenseTypeT( owner, productKey, data, customerName, machineName, version, operatingSystemDisplayName );
    return LicenseActivator.ActivateLicenseTypeM( owner, productKey, customerName, machineName, version, operatingSystemDisplayName, suppressConfirmationRequest );
  }

  /// <summary>
  /// Returns true only when a reply with a verifying signature has NeedsUpdate exactly "Yes"
  /// (case-sensitive); download errors, bad or missing signatures, Error replies and any other
  /// answer all give false. licenseId is lowercased before the try, so a null licenseId throws to
  /// the caller.
  /// </summary>
  public static bool CheckLicenseUpdateNeeded(string licenseId)
  {
    string urlString = RalviRioUrlBuilder.CreateHomePageMy("SoftwareActivation/NeedsUpdatedLicense").Parameter("productID", "SERV").Parameter("licenseID", licenseId.ToLowerInvariant()).ToUrlString();
    byte[] data;
    try
    {
      using (WebClient webClient = new WebClient())
        data = webClient.DownloadData(urlString);
    }
    catch (Exception ex)
    {
      DebugLog.Exception("LicenseManagementUtils:CheckLicenseUpdatedNeeded", ex);
      return false;
    }
    string str1 = Encoding.UTF8.GetString(data);
    SignedDictionary response = new SignedDictionary();
    response.FromString(str1);
    // flag1 means a Signature entry exists, and flag2 means the reply verifies against the
    // embedded RSA public key.
    bool flag1 = response.ContainsKey("Signature");
    bool flag2 = response.Verify("<RSAKeyValue><Modulus>wEE/vbMRmg8VokBNiFlcgoBS12eetgaXxpPYoKC+0f+yaO69/cx2QHhDwfQi9EejhL42BelQlU7LuRXNfVn/BvoWxDguCnlCr9QW91UblMH1VgswnCaF56l+eE0w0B8UkEu8gn6EzJxdTNK3s8ansR7QNv9/vPOE5jPCJTOu6WmowkU8b1NKAym7LKKSXV2MzN1tnFR+lmOE8/VQrw/O/84rVAjkcseoAess1E/fUYxWDuSf67WM9DfS4LxnbO25BlMvHLIQqWmNpqGuVHd9FRZTPwY+jU7ey4IZb4sqvi12Ljf+m37odXTMBg8LAKA3prlXkk6EwXFcZGnWZXC4vlHy3IQCn11PhsrCy/ykLyzotbe3DOyEVEUOu/l87AgoGbCTUlbJ+akM5/0g9Zh9tPv22hdtlDIJWE0vi52yTRSuA5ab8tOdYRfNJG59P/XvSGNsLuK8K6Qd5qC7dByaO7EymwFHg1RFYg968jjpripKsWzlT2hKsrqyQDotdnb7GluzrXwPees5ay4mnsVCwg+gKP2ZYKxtAlsop+DE672GJQyFTXcCcEpFOrOWNmFALeJ5ZwYHCfmHHQA6nGMI2PgS9oVXzTfTd4dlx/laqI0hlfahKJTL9L+iNAQEJyXa1CIxu6aJsspuhKnTl/3ZE1dDaORU+CNHjIlF6bOWhCc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
    // Only a present but failing signature is rejected here. An unsigned reply goes on, which lets
    // its Error entry still be logged, and the branch without Error rejects it later.
    if ( flag1 && !flag2 )
    {
      DebugLog.Error("License Update Check: Invalid signature in response.");
      return false;
    }
    string str2;
    // The two known error strings are logged by name; other server text reaches the log only when
    // flag2 shows the reply verified.
    if ( response.TryGetValue("Error", out str2) )
    {
      switch ( str2 )
      {
        case "unknown licenseID":
          DebugLog.Error("License Update Check: Unknown LicenseID");
          return false;
        case "unknown productID":
          DebugLog.Error("License Update Check: Unknown ProductID");
          return false;
        default:
          if ( flag2 )
            DebugLog.Error("License Update Check: Server returned error '" + str2 + "'.");
          else
            DebugLog.Error("License Update Check: Server returned error. Error not shown because of invalid/missing signature.");
          return false;
      }
    }
    else
    {
      if ( !flag1)
      {
        DebugLog.Error("License Update Check: No signature in response.");
        return false;
      }
      string str3;
      if ( !response.TryGetValue("NeedsUpdate", out str3) )
      {
        DebugLog.Error("License Update Check: Server returned no result.");
        return false;
      }
      switch ( str3 )
      {
        case "Yes":
          return true;
        case "No":
          return false;
        default:
          DebugLog.Error("License Update Check: Server returned invalid result '" + str3 + "'.");
          return false;
      }
    }
  }

  /// <summary>
  /// Dialog-free form of the download path. A reply starting with "-ERR " is logged without the
  /// prefix, e.g. "-ERR key expired" logs "License Update Check: key expired"; that case and any
  /// download exception give null.
  /// </summary>
  public static string ActivateLicenseTypeMNonUI(
    string productKey,
    string customerName,
    string machineName,
    string version,
    string operatingSystemDisplayName)
  {
    string urlString = LicenseActivator.GetDownloadUrlM(productKey, customerName, machineName, version, operatingSystemDisplayName);
    try
    {
      byte[] data;
      using ( WebClient webClient = new WebClient() )
        data = webClient.DownloadData(urlString);

      string str = Encoding.UTF8.GetString(data);
      if ( str.StartsWith("-ERR ", StringComparison.Ordinal) )
      {
        DebugLog.Info("License Update Check: " + str.Substring("-ERR ".Length));
        return (string) null;
      }
      return str;
    }
    catch ( Exception ex )
    {
      DebugLog.Exception("LicenseManagementUtils:ActivateLicenseTypeMNonUI", ex);
      return (string) null;
    }
  }

  /// <summary>
  /// Yes continues, No opens ManualActivationWebsite and returns null, and Cancel or closing the
  /// box returns null. A failed download offers the manual page through ErrorDialog.Confirm, and a
  /// "-ERR " reply is shown without its prefix; both return null.
  /// </summary>
  private static string ActivateLicenseTypeM(
    IWin32Window owner,
    string productKey,
    string customerName,
    string machineName,
    string version,
    string operatingSystemDisplayName,
    bool suppressConfirmationRequest)
  {
    if ( !suppressConfirmationRequest)
    {
      DialogResult dialogResult = MessageBox.Show( owner, SRLicMgr.InstallLicenseConfirmActivate( SRLicMgr.InstallLicenseActivationInformation( productKey, customerName, machineName + " - " + operatingSystemDisplayName, version, RalviRioUrlBuilder.CreateHomePageMy("").ToUrlString())), "RalviRio", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
      if ( dialogResult == DialogResult.No )
      {
        ShellUtils.OpenInWebBrowser( LicenseActivator.ManualActivationWebsite, false );
        return (string) null;
      }
      if (dialogResult != DialogResult.Yes)
        return (string) null;
    }
    string url = LicenseActivator.GetDownloadUrlM(productKey, customerName, machineName, version, operatingSystemDisplayName);
    // The progress lambda assigns data; it is read only after ProgressDialog.Show returns without
    // throwing.
    byte[] data = (byte[]) null;
    try
    {
      ProgressDialog.Show(owner, SRLicMgr.InstallLicenseDownloading, ProgressDialogOptions.Threadsafe | ProgressDialogOptions.FakeCancellable, new ProgressDialog.ProgressDialogMethod((ProgressDialogContext _) =>
      {
        using (WebClient webClient = new WebClient())
        {
          data = webClient.DownloadData(url);
        }
      }));
    }
    catch ( Exception ex )
    {
      DebugLog.Exception("InstallLicenseDialog:DownloadLicense", ex);
      if ( ErrorDialog.Confirm(owner, SRLicMgr.InstallLicenseDownloadFailed))
        ShellUtils.OpenInWebBrowser( LicenseActivator.ManualActivationWebsite, false );
      return (string) null;
    }
    string str = Encoding.UTF8.GetString(data);
    if ( str.StartsWith("-ERR ", StringComparison.Ordinal) )
    {
      ErrorDialog.Error(owner, str.Substring("-ERR ".Length));
      return (string) null;
    }
    return str;
  }

  /// <summary>
  /// Uses a fixed productID and returnType "1", the UI culture as language, and the current UTC
  /// time with its kind. productKey and customerName are trimmed, so null for either throws; a null
  /// machineName, version or OS name just drops that parameter.
  /// </summary>
  private static string GetDownloadUrlM(
    string productKey,
    string customerName,
    string machineName,
    string version,
    string operatingSystemDisplayName)
  {
    return RalviRioUrlBuilder.CreateHomePageMy("SoftwareActivation/DownloadLicenseFile").Parameter("productID", "SERV").Parameter("productVersion", version).Parameter("activationCode", productKey.Trim()).Parameter("customerName", customerName.Trim()).Parameter("machineName", machineName).Parameter("operatingSystemDisplayName", operatingSystemDisplayName).Parameter("language", Thread.CurrentThread.CurrentUICulture.Name).Parameter("returnType", "1").Parameter("dateTime", DateTimeConverter.SerializeWithKind(DateTime.UtcNow)).ToUrlString();
  }

  private static string ActivateLicenseTypeT(
    IWin32Window owner,
    string productKey,
    byte[] productKeyData,
    string customerName,
    string machineName,
    string version,
    string operatingSystemDisplayName)
  {
    string urlString = RalviRioUrlBuilder.CreateHomePageMy("TrialLicense/Activate").Parameter("productVersion", version).Parameter("productKey", productKey.Trim()).Parameter("customerName", customerName.Trim()).Parameter("operatingSystemDisplayName", operatingSystemDisplayName).Parameter("lang", Thread.CurrentThread.CurrentUICulture.Name).Parameter("dateTime", DateTimeConverter.SerializeWithKind(DateTime.UtcNow)).ToUrlString();
    try
    {
      // A GET with 5000 ms connect, read/write and continue limits; the response is disposed
      // unread, so only success or failure counts.
      ProgressDialog.Show(owner, SRLicMgr.ActivatingTrialLicense, ProgressDialogOptions.Threadsafe | ProgressDialogOptions.FakeCancellable, new ProgressDialog.ProgressDialogMethod((ProgressDialogContext _) =>
      {
        HttpWebRequest httpWebRequest = WebRequest.CreateHttp(urlString);
        httpWebRequest.Method = "GET";
        httpWebRequest.Timeout = 5000;
        httpWebRequest.ReadWriteTimeout = 5000;
        httpWebRequest.ContinueTimeout = 5000;
        using (httpWebRequest.GetResponse())
        {
        }
      }));
    }
    catch ( Exception ex )
    {
      // On failure the activation URL opens in the browser, and the license below is still built.
      DebugLog.Exception("InstallLicenseDialog:ActivateLicenseTypeT", ex);
      ShellUtils.OpenInWebBrowser(urlString, false);
    }
    // Assembled locally either way, with a new GUID as LicenseID on each call.
    License2 license = new License2();
    license.LicenseType = "MSV3";
    license.LicenseID = Guid.NewGuid().ToString();
    license.ProductKey = productKey;
    license.ProductName = "RalviRio Server";
    license.ProductVersion = version;
    license.CustomerName = customerName;
    license.MachineName = machineName;
    // The end date comes from the key bytes; a null from ParseTypeT makes .Value throw
    // InvalidOperationException.
    DateTime? nullable = ProductKeyParser.ParseTypeT(productKeyData);
    license.ValidTo = new DateTime?(nullable.Value);
    // Midnight at the start of the previous local day: activation at 10:00 on the 15th gives 00:00
    // on the 14th.
    nullable = new DateTime?(DateTime.Now.AddDays(-1.0).Date);
    license.ValidFrom = nullable;
    license.MaxNamedUsers = new int?(500);
    return license.ToString();
  }
}
