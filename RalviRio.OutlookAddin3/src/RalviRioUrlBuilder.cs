/*
 * Builds URLs for the vendor sites: a static factory picks a site and path, fluent setters fill a
 * query collection, and ToUrlString joins them. The host comes from the site and
 * MSEnv.WebsiteEnvironment, always over https. Setters change and return the same instance, so a
 * shared builder sees every caller's changes. A later setter for the same name replaces the
 * earlier value.
 */
using RalviRio.Common;
using RalviRio.Core;
using System;
using System.Collections.Specialized;
using System.Threading;
using RalviRio.Common.Types;

internal sealed class RalviRioUrlBuilder
{
  private static readonly object lockObject = new object();
  private readonly NameValueCollection parameters = new NameValueCollection();
  /// <summary>
  /// Set only by Create; the private constructor means every instance comes through it.
  /// </summary>
  private Uri uri;

  private RalviRioUrlBuilder()
  {
  }

  /// <summary>
  /// The standard set is the UI culture as lang, GetFullAppName(false) as product and
  /// MSEnv.AppVersion as product-version.
  /// </summary>
  private static RalviRioUrlBuilder CreateWithStandardParameter(
    RalviRioWebsite ralviRioWebsite,
    string path)
  {
    return RalviRioUrlBuilder.Create(ralviRioWebsite, path).Language(Thread.CurrentThread.CurrentUICulture.Name).Product(AppInfo.GetFullAppName(false)).ProductVersion(RalviRio.Core.MSEnv.AppVersion);
  }

  private static RalviRioUrlBuilder Create(RalviRioWebsite ralviRioWebsite, string path)
  {
    RalviRioUrlBuilder builder = new RalviRioUrlBuilder();
    // A blank path keeps the bare base; other paths resolve against its root, so
    // "TrialLicense/Activate" becomes "/TrialLicense/Activate".
    builder.uri = string.IsNullOrWhiteSpace(path) ? RalviRioUrlBuilder.GetBaseUrl(ralviRioWebsite) : new Uri(RalviRioUrlBuilder.GetBaseUrl(ralviRioWebsite), path);
    return builder;
  }

  public static RalviRioUrlBuilder CreateHomePageGo(string target, string context = null)
  {
    // A null context adds no context parameter, since null values remove.
    return RalviRioUrlBuilder.CreateWithStandardParameter(RalviRioWebsite.GoRalviRio, "").Target(target).Context(context);
  }

  /// <summary>
  /// Only lang is added, with no product details.
  /// </summary>
  public static RalviRioUrlBuilder CreateHomePageGoWithLanguage(string target, string context = null)
  {
    return RalviRioUrlBuilder.Create(RalviRioWebsite.GoRalviRio, "").Language(Thread.CurrentThread.CurrentUICulture.Name).Target(target).Context(context);
  }

  public static RalviRioUrlBuilder CreateHomePageMy(string path)
  {
    return RalviRioUrlBuilder.Create(RalviRioWebsite.MyRalviRio, path);
  }

  public static RalviRioUrlBuilder CreateHomePageDownload(string path)
  {
    return RalviRioUrlBuilder.Create(RalviRioWebsite.Download, path);
  }

  public static RalviRioUrlBuilder CreateHomePageWebsite(string path)
  {
    return RalviRioUrlBuilder.Create(RalviRioWebsite.Homepage, path);
  }

  public static RalviRioUrlBuilder CreateApi(string apiVersion, string resource)
  {
    // E.g. ("v1", "telemetry/") gives the path "/api/v1/telemetry/" on the go site, with no
    // standard parameters.
    return RalviRioUrlBuilder.Create(RalviRioWebsite.GoRalviRio, "api/" + apiVersion + "/" + resource);
  }

  /// <summary>
  /// Blank names throw ArgumentException. A null value removes the name, while an empty string
  /// keeps it with an empty value, and setting a name again replaces its earlier value.
  /// </summary>
  internal RalviRioUrlBuilder AddOrRemoveParameter(string parameter, string value)
  {
    if (string.IsNullOrWhiteSpace(parameter))
        throw new ArgumentException(nameof (parameter));
      if (value == null)
        this.parameters.Remove(parameter);
      else
        this.parameters[parameter] = value;
      return this;
  }

  public RalviRioUrlBuilder Parameter(string parameter, string value)
  {
      return this.AddOrRemoveParameter(parameter, value);
  }

  public RalviRioUrlBuilder Language(string language)
  {
    return this.AddOrRemoveParameter("lang", language);
  }

  public RalviRioUrlBuilder ProductVersion(string productVersion)
  {
    return this.AddOrRemoveParameter("product-version", productVersion);
  }

  public RalviRioUrlBuilder Target(string target)
  {
    return this.AddOrRemoveParameter("target", target);
  }

  public RalviRioUrlBuilder Context(string context)
  {
    return this.AddOrRemoveParameter("context", context);
  }

  public RalviRioUrlBuilder OSBitness()
  {
    return this.AddOrRemoveParameter("bitness", RalviRio.Core.MSEnv.Is64BitOperatingSystem ? "x64" : "x86");
  }

  public RalviRioUrlBuilder Product(string product)
  {
    return this.AddOrRemoveParameter("product", product);
  }

  public RalviRioUrlBuilder ProductKey(string productKey)
  {
    return this.AddOrRemoveParameter("product-key", productKey);
  }

  /// <summary>
  /// The query is rebuilt from the current parameters on each call and replaces any query in uri,
  /// so the builder can keep changing. With the scheme's default port, the port is left out and
  /// reserved characters stay escaped; otherwise Uri.ToString is used.
  /// </summary>
  public string ToUrlString()
  {
    if (this.uri == (Uri) null)
        throw new InvalidOperationException("uri must have a value");
      UriBuilder uriBuilder = new UriBuilder(this.uri);
      uriBuilder.Query = WebUtils.BuildQueryString(this.parameters);
      return uriBuilder.Uri.IsDefaultPort ? uriBuilder.Uri.GetComponents(UriComponents.Scheme | UriComponents.UserInfo | UriComponents.Host | UriComponents.Path | UriComponents.Query | UriComponents.Fragment, UriFormat.SafeUnescaped) : uriBuilder.Uri.ToString();
  }

  private static string GetGenericBaseUrl(string prefix)
  {
    // Every site shares one environment suffix, for example prefix "my" in TEST gives
    // "my-test.ralvirio.example".
    switch (RalviRio.Core.MSEnv.WebsiteEnvironment)
    {
      case WebsiteDeploymentEnvironment.DEV:
        return prefix + "-dev.ralvirio.example";
      case WebsiteDeploymentEnvironment.TEST:
        return prefix + "-test.ralvirio.example";
      case WebsiteDeploymentEnvironment.STAGE:
        return prefix + "-stage.ralvirio.example";
      // Any environment other than DEV, TEST and STAGE uses the bare prefix.
      default:
        return prefix + ".ralvirio.example";
    }
  }

  /// <summary>
  /// Picks the host prefix for each site, over https with no path; an enum value without a case
  /// throws NotImplementedException.
  /// </summary>
  private static Uri GetBaseUrl(RalviRioWebsite ralviRioWebsite)
  {
    UriBuilder uriBuilder = new UriBuilder();
    switch ( ralviRioWebsite )
    {
      case RalviRioWebsite.Homepage:
        uriBuilder.Host = RalviRioUrlBuilder.GetGenericBaseUrl("www");
        break;
      case RalviRioWebsite.Download:
        uriBuilder.Host = RalviRioUrlBuilder.GetGenericBaseUrl("download");
        break;
      case RalviRioWebsite.MyRalviRio:
        uriBuilder.Host = RalviRioUrlBuilder.GetGenericBaseUrl("my");
        break;
      case RalviRioWebsite.GoRalviRio:
        uriBuilder.Host = RalviRioUrlBuilder.GetGenericBaseUrl("go");
        break;
      default:
        throw new NotImplementedException("No url configured for RalviRioWebsiteTarget " + ralviRioWebsite.ToString());
    }
    uriBuilder.Scheme = "https://";
    return uriBuilder.Uri;
  }

  /// <summary>
  /// Private, so only the factories above choose a site.
  /// </summary>
  private enum RalviRioWebsite
  {
    Homepage,
    Download,
    MyRalviRio,
    GoRalviRio,
  }
}
