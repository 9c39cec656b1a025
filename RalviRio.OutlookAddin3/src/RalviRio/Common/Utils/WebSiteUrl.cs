/*
 * Builds outbound website addresses. Static factories pick one of four sites, resolve its host for
 * the current deployment environment and optionally resolve a relative path against it. Fluent
 * With* calls then fill a name/value collection of query parameters, and ComposeUrl turns base
 * address and parameters into the final string. The constructor is private, so every instance
 * comes from a factory, and each factory sets the base address before returning.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;

using RalviRio.Core;

namespace RalviRio.Common.Utils {

	public sealed class WebSiteUrl {

		/// <summary>
		/// Each value maps to a host prefix in WebSiteBaseUriByWebsiteId; Homepage and Download
		/// both map to "www", so they differ only by the path a caller passes.
		/// </summary>
		enum RalviRioWebsite {
			Homepage,
			Download,
			MyRalviRio,
			GoRalviRio
		}

		private Uri baseUri;
		/// <summary>
		/// Holds one value per name, because SetParameter assigns through the indexer; a later call
		/// for the same name replaces the earlier value.
		/// </summary>
		private readonly NameValueCollection urlParameters = new NameValueCollection();
		
		private WebSiteUrl() {
		}

		/// <summary>
		/// Adds the current UI culture's name (e.g. "de-DE"), the generated source and the
		/// application version on top of the bare site address.
		/// </summary>
		private static WebSiteUrl BuildPage(RalviRioWebsite website, string path) {
			return BuildUrlFromWebsiteId(website, path)
				.WithParameter(RalviRioWebsiteParameter.LanguageCode, Thread.CurrentThread.CurrentUICulture.Name)
				.WithSource(Env.GeneratedSource)
				.WithVersion(MSEnv.AppVersion);
		}

		private static WebSiteUrl BuildUrlFromWebsiteId(RalviRioWebsite website, string path) {
			WebSiteUrl result = new WebSiteUrl();
			if (string.IsNullOrWhiteSpace(path)) {
				// If the path is empty, the URI we use must not include a trailing slash.
				result.baseUri = WebSiteBaseUriByWebsiteId(website);
			}
			else {
				result.baseUri = new Uri(WebSiteBaseUriByWebsiteId(website), path);
			}
			return result;
		}

		/// <summary>
		/// Unlike LookupShortLinkLocalized, this also carries source and version. A null anchor
		/// adds no Anchor parameter, since SetParameter removes names whose value is null.
		/// </summary>
		public static WebSiteUrl LookupShortLink(string linkName, string linkAnchor = null) {
			return BuildPage(RalviRioWebsite.GoRalviRio, null)
				.WithParameter(RalviRioWebsiteParameter.LinkName, linkName)
				.WithParameter(RalviRioWebsiteParameter.Anchor, linkAnchor);
		}

		public static WebSiteUrl LookupShortLinkLocalized(string linkName, string linkAnchor = null) {
			return BuildUrlFromWebsiteId(RalviRioWebsite.GoRalviRio, null)
				.WithParameter(RalviRioWebsiteParameter.LanguageCode, Thread.CurrentThread.CurrentUICulture.Name)
				.WithParameter(RalviRioWebsiteParameter.LinkName, linkName)
				.WithParameter(RalviRioWebsiteParameter.Anchor, linkAnchor);
		}
		
		/// <summary>
		/// These factories add no query parameters; callers attach any they need with the With*
		/// methods.
		/// </summary>
		public static WebSiteUrl MyRalviRio(string path) {
			return BuildUrlFromWebsiteId(RalviRioWebsite.MyRalviRio, path);
		}

		public static WebSiteUrl Download(string path) {
			return BuildUrlFromWebsiteId(RalviRioWebsite.Download, path);
		}

		public static WebSiteUrl Homepage(string path) {
			return BuildUrlFromWebsiteId(RalviRioWebsite.Homepage, path);
		}

		public static WebSiteUrl LaunchExternalLink(string linkName, string linkAnchor) {
			// Values are stored in urlParameters, from which ComposeUrl builds the query.
			return BuildUrlFromWebsiteId(RalviRioWebsite.GoRalviRio, null)
				.WithParameter(RalviRioWebsiteParameter.LinkName, linkName)
				.WithParameter(RalviRioWebsiteParameter.Anchor, linkAnchor);
		}

		/// <summary>
		/// A null value deletes the name, so any With* call given null clears that parameter; an
		/// empty string is kept as a value. A blank name throws before anything changes.
		/// </summary>
		internal WebSiteUrl SetParameter(string name, string value) {
			if (string.IsNullOrWhiteSpace(name)) {
				throw new System.ArgumentException("Arguments must at least consist of a name (alone does not work).");
			}
			if (value == null) {
				urlParameters.Remove(name);
			}
			else {
				urlParameters[name] = value;
			}
			return this;
		}

		public WebSiteUrl WithParameter(string name, string value) {
			return SetParameter(name, value);
		}

		public WebSiteUrl WithLanguageCode(string languageCode) {
			return WithParameter(RalviRioWebsiteParameter.LanguageCode, languageCode);
		}

		public WebSiteUrl WithVersion(string version) {
			return WithParameter(RalviRioWebsiteParameter.Version, version);
		}

		public WebSiteUrl WithLinkName(string linkName) {
			return WithParameter(RalviRioWebsiteParameter.LinkName, linkName);
		}

		public WebSiteUrl WithAnchor(string linkAnchor) {
			return WithParameter(RalviRioWebsiteParameter.Anchor, linkAnchor);
		}

		/// <summary>
		/// Chooses the value from the operating system's bitness, not from the bitness of the
		/// running process.
		/// </summary>
		public WebSiteUrl Bitness() {
			return WithParameter(RalviRioWebsiteParameter.Bitness, MSEnv.Is64BitOperatingSystem ? RalviRioWebsiteParameterValue.Bitness64Bit : RalviRioWebsiteParameterValue.Bitness32Bit);
		}

		public WebSiteUrl WithSource(string source) {
			return WithParameter(RalviRioWebsiteParameter.Source, source);
		}

		public WebSiteUrl Piid(string packageIID) {
			return WithParameter(RalviRioWebsiteParameter.PackageIID, packageIID);
		}

		/// <summary>
		/// The result reflects the parameters at call time, so all With* calls must come first;
		/// calling it again after more changes gives a new string.
		/// </summary>
		public string ComposeUrl() {
			if (baseUri == null) {
				throw new InvalidOperationException("The base URI has not been set yet.");
			}

			var uriBuilder = new UriBuilder(baseUri);
			// Assigning Query replaces any query that the base address might already carry.
			uriBuilder.Query = UrlUtils.NameValueCollectionToQueryString(urlParameters);

			// With the scheme's default port, the string is assembled from components that leave
			// the port out, unescaped in SafeUnescaped form; otherwise Uri.ToString is used.
			if (uriBuilder.Uri.IsDefaultPort) {
				return uriBuilder.Uri.GetComponents(UriComponents.Scheme | UriComponents.UserInfo | UriComponents.Host | UriComponents.Path | UriComponents.Query | UriComponents.Fragment, UriFormat.SafeUnescaped);
			}
			return uriBuilder.Uri.ToString();
		}

		private static string GetHostName(string hostBaseName) {
			// Anything other than DEV, TEST or STAGE falls back to the production host, e.g. "go"
			// gives "go.ralvirio.com".
			switch (MSEnv.WebsiteEnvironment) {
				case WebsiteDeploymentEnvironment.DEV: {
					return hostBaseName + ".ralvirio-dev.com";
				}
				case WebsiteDeploymentEnvironment.TEST: {
					return hostBaseName + ".ralvirio-test.com";
				}
				case WebsiteDeploymentEnvironment.STAGE: {
					return hostBaseName + ".stage.ralvirio.com";
				}
				default: {
					return hostBaseName + ".ralvirio.com";
				}
			}
		}

		private static Uri WebSiteBaseUriByWebsiteId(RalviRioWebsite website) {
			var uriBuilder = new UriBuilder();
			switch (website) {
				case RalviRioWebsite.Homepage: {
					uriBuilder.Host = GetHostName("www");
					break;
				}
				case RalviRioWebsite.Download: {
					uriBuilder.Host = GetHostName("www");
					break;
				}
				case RalviRioWebsite.MyRalviRio: {
					uriBuilder.Host = GetHostName("myms");
					break;
				}
				case RalviRioWebsite.GoRalviRio: {
					uriBuilder.Host = GetHostName("go");
					break;
				}
				default: {
					// Reached only for a value cast into the enum that matches none of the four
					// named sites.
					throw new NotImplementedException("Unknown website ID: " + website.ToString());
				}
			}
			uriBuilder.Scheme = "https";
			return uriBuilder.Uri;
		}

	}

}
