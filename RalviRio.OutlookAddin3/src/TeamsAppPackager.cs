using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using Rebex.IO.Compression;

/// <summary>
/// Contains various integration-related constants and code fragments.
/// </summary>
internal static class TeamsAppPackager
{
    /// <summary>
    /// Gets the current manifest version.
    /// </summary>
    private static int ManifestVersion { get { return 116; } }

    /// <summary>
    /// The maximum allowed length for the app's short name. Corresponds to the length for the title in
    /// the media center description. See http://go.microsoft.com/fwlink/?LinkId=542105
    /// </summary>
    public static readonly int AppShortNameMaxLength = 30;

    /// <summary>
    /// The maximum allowed length for the app's full name.
    /// See http://go.microsoft.com/fwlink/?LinkId=542508
    /// </summary>
    public static readonly int AppFullNameMaxLength = 100;

    /// <summary>
    /// The maximum allowed length for the app's short description.
    /// Corresponds to the second line (corner label) of the media center tile.
    /// See http://go.microsoft.com/fwlink/?LinkId=542105
    /// </summary>
    public static readonly int AppShortDescriptionMaxLength = 80;

    /// <summary>
    /// The maximum allowed length for the app's publisher name.
    /// Shown in the media center and in the Teams app store. See http://go.microsoft.com/fwlink/?LinkId=542508
    /// </summary>
    public static readonly int AppPublisherNameMaxLength = 32;

    /// <summary>
    /// The maximum allowed length for the RalviRio tab name.
    /// Shown in tabs in Teams. See https://docs.microsoft.com/en-us/microsoftteams/platform/resources/schema/manifest-schema#name
    /// </summary>
    public static readonly int TabNameMaxLength = 128;

    /// <summary>
    /// Creates a zip file containing a manifest and its images.
    /// Uses default bitmap resources for all image resources of the Teams manifest.
    /// </summary>
    /// <param name="targetPath">The path to the zip file.</param>
    /// <param name="content">The content of the manifest file.</param>
    public static void CreateZipV116(string targetPath, string content)
    {
        var manifestResourcePrefix = "RalviRio.Common.TeamsApp";
        // A resource name that does not exist gives a null stream. The zip library then receives
        // null for that entry.
        using (Stream colorImage = typeof(TeamsAppPackager).Assembly.GetManifestResourceStream(manifestResourcePrefix + ".RalviRio192.png"))
        {
            using (Stream outlineImage = typeof(TeamsAppPackager).Assembly.GetManifestResourceStream(manifestResourcePrefix + ".outline.png"))
            {
                CreateZipV116(targetPath, content, colorImage, outlineImage);
            }
        }
    }

    /// <summary>
    /// Creates a zip file containing a manifest and its images.
    /// Uses custom resources for the images.
    /// </summary>
    /// <param name="targetPath">The path to the zip file.</param>
    /// <param name="content">The content of the manifest file.</param>
    /// <param name="branding">The branding object containing the images.</param>
    public static void CreateZipV116(string targetPath, string content, Branding branding)
    {
        // branding must not be null, and both of its image arrays must be set.
        using (Stream colorImage = new MemoryStream(branding.AppColorImage))
        {
            using (Stream outlineImage = new MemoryStream(branding.AppOutlineImage))
            {
                CreateZipV116(targetPath, content, colorImage, outlineImage);
            }
        }
    }

    /// <summary>
    /// Creates a zip file containing a manifest and its images.
    /// </summary>
    /// <param name="targetPath">The path to the zip file.</param>
    /// <param name="content">The content of the manifest file.</param>
    /// <param name="colorImage">The color image.</param>
    /// <param name="outlineImage">The outline image.</param>
    private static void CreateZipV116(string targetPath, string content, Stream colorImage, Stream outlineImage)
    {
        // ArchiveOpenMode.Create builds a new archive at targetPath. The manifest is added and its
        // stream disposed before the images are added.
        using (ZipArchive archive = new ZipArchive(targetPath, ArchiveOpenMode.Create, ArchiveAccessMode.Write))
        {
            using (Stream manifest = new MemoryStream(Encoding.UTF8.GetBytes(content)))
            {
                // The file names manifest.json, color.png and outline.png must match the icon
                // names in the manifest template.
                archive.AddFile(manifest, "manifest.json");
            }
            archive.AddFile(colorImage, "color.png");
            archive.AddFile(outlineImage, "outline.png");
        }
    }

    /// <summary>
    /// Creates the Teams manifest content.
    /// </summary>
    /// <param name="id">The App's unique ID.</param>
    /// <param name="version">The version number of the App to create.</param>
    /// <param name="appShortName">The app short name.</param>
    /// <param name="appFullName">The app full name.</param>
    /// <param name="appShortDescription">The app short description.</param>
    /// <param name="appFullDescription">The app long description.</param>
    /// <param name="appPublisherName">The name of the app publisher.</param>
    /// <param name="appPrivacyUrl">The URL of the app's privacy policy.</param>
    /// <param name="appTermsOfUseUrl">The URL to the app's terms of use / EULA.</param>
    /// <param name="tabName">The name of the RalviRio tab in Teams.</param>
    /// <param name="contentUrl">The URL to the Teams Addon responsible for the Content page.</param>
    /// <param name="websiteUrl">The RalviRio Web URL.</param>
    /// <param name="helpUrl">The URL to the Teams Addon responsible for the Help page.</param>
    /// <returns>The manifest content.</returns>
    public static string CreateV116Content(Guid id, string version, string appShortName, string appFullName,
        string appShortDescription, string appFullDescription, string appPublisherName, string appPrivacyUrl,
        string appTermsOfUseUrl,
        string tabName, string contentUrl, string websiteUrl, string helpUrl)
    {
        // The template is chosen by ManifestVersion, so a change to 116 needs a matching embedded
        // resource "...manifest.json.v<N>.template".
        var template = LoadManifestTemplate(string.Format("v{0}", ManifestVersion));

        // Plain text replacement: the values are not JSON-escaped, so a quote or backslash in an
        // argument ends up raw in the manifest. A null argument makes String.Replace remove the
        // placeholder.
        return template
            .Replace("<Id>", id.ToString())
            .Replace("<Version>", version)
            .Replace("<AppShortName>", appShortName)
            .Replace("<AppFullName>", appFullName)
            .Replace("<AppShortDescription>", appShortDescription)
            .Replace("<AppFullDescription>", appFullDescription)
            .Replace("<TabName>", tabName)
            .Replace("<ContentUrl>", contentUrl)
            .Replace("<WebsiteUrl>", websiteUrl)
            .Replace("<HelpUrl>", helpUrl)
            .Replace("<PublisherName>", appPublisherName)
            .Replace("<PrivacyUrl>", appPrivacyUrl)
            .Replace("<TermsOfUseUrl>", appTermsOfUseUrl);
    }

    /// <summary>
    /// Loads an embedded manifest template.
    /// </summary>
    /// <param name="manifestversion">The manifest version, e.g. "v116".</param>
    /// <returns>The template.</returns>
    private static string LoadManifestTemplate(string manifestversion)
    {
        try
        {
            string resourceName = "RalviRio.Common.TeamsApp.manifest.json." + manifestversion + ".template";
            using (var stream = typeof(TeamsAppPackager).Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    throw new FileNotFoundException("Manifest does not seem to be embedded in assembly.", resourceName);
                // Only a missing resource is logged here; other exceptions pass through without
                // being logged.
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }
        catch (FileNotFoundException exception)
        {
            DebugLog.Exception("Template for manifest version " + manifestversion + " could not be loaded.", exception);
            throw;
        }
    }

    /// <summary>
    /// Returns the next version string as <see cref="Version"/> instance based on <paramref name="environmentVersion"/>
    /// and <paramref name="currentVersion"/>.
    /// </summary>
    /// <param name="currentVersion">The current (latest) version. Can be <c>null</c>.</param>
    /// <param name="environmentVersion">The environment version.</param>
    /// <returns>The resulting version as <see cref="Version"/> instance.</returns>
    public static Version GetNextAppVersion(Version currentVersion, Version environmentVersion)
    {
        if (environmentVersion == null)
            throw new ArgumentNullException("environmentVersion");
        var version = new Version(environmentVersion.Major, environmentVersion.Revision, 0);
        if (currentVersion == null)
            return new Version(version.Major, version.Minor, 0);
        // The build number goes up by one while major and minor stay the same, and starts at 0
        // again otherwise. Example: current 3.7.4 with environment 3.x.x.7 gives 3.7.5. Current
        // 3.6.4 gives 3.7.0.
        var i = version.Major != currentVersion.Major || version.Minor != currentVersion.Minor
            ? 0
            : currentVersion.Build + 1;

        return new Version(version.Major, version.Minor, i);
    }
}
