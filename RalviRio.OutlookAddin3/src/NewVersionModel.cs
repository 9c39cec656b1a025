/*
 * Model for the mail announcing a new version. It adds the version number and the download,
 * changelog and update-notice addresses from an UpdateInfo to the license data, and renders itself
 * through the HTML and plain-text new-version templates.
 */
using System;

using RalviRio.Common.NotificationsMails;

internal sealed class NewVersionModel : NotificationModel
{
    private readonly string _linkColor;
    private readonly string _newVersion;
    private readonly string _downloadUrl;
    private readonly string _changelogUrl;
    private readonly string _updateNoticesUrl;
    /// <summary>
    /// The update details are read once, at construction, so later changes to the UpdateInfo do not
    /// reach this model.
    /// </summary>
    public NewVersionModel(LicenseInfo licenseInfo, int actualUsers, UpdateInfo updateStatus) : base(licenseInfo, actualUsers)
    {
        Caption = SR.UpdateNotificationEmailCaption;

        _newVersion = updateStatus.Version;
        _downloadUrl = updateStatus.DownloadUrl;
        _changelogUrl = updateStatus.ChangelogUrl;
        _updateNoticesUrl = updateStatus.UpdateNoticesUrl;

        _linkColor = "#396C9E";
    }

    public string LinkColor
    {
        get
        {
            return _linkColor;
        }
    }

    public string NewVersion
    {
        get
        {
            return _newVersion;
        }
    }

    public string DownloadUrl
    {
        get
        {
            return _downloadUrl;
        }
    }

    public string ChangelogUrl
    {
        get
        {
            return _changelogUrl;
        }
    }

    public string UpdateNoticesUrl
    {
        get
        {
            return _updateNoticesUrl;
        }
    }
    /// <summary>
    /// The rendered HTML is wrapped as IHtmlString, so HtmlHelper.Encode passes it through without
    /// encoding it again.
    /// </summary>
    public override System.Web.IHtmlString CreateHtmlNotification()
    {
        return new System.Web.HtmlString(TemplateRenderer.Create<NewVersionHtmlTemplate, NewVersionModel>(this));
    }

    public override string CreatePlainTextNotification()
    {
        return TemplateRenderer.Create<NewVersionTextTemplate, NewVersionModel>(this);
    }
}
