#line hidden

[System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
internal sealed class NewVersionHtmlTemplate : RazorTemplateBase<NewVersionModel>
{
    #line hidden

    public override void Execute()
    {
        WriteLiteral("\r\n");

        WriteLiteral("\r\n");

        WriteLiteral("\r\n<table style=\"border-collapse: collapse; height: auto;margin: 0 0 15px 0; wi" +
"dth: 100%;\">\r\n    <tr style=\"font-size: 14px;line-height: 21px;text-align: " +
"left;vertical-align: top;\">\r\n        <td>\r\n\r\n            <div style=\"color:" +
" #2e3d98; font-family: \'Source Sans Pro\',sans-serif; font-size: 18px; borde" +
"r-bottom: 1px solid #ebebeb; padding: 0 3px 0 3px; margin: 0 4px 0 0; line-" +
"height: 36px; height: 30px;\">\r\n                ");

#line 13 "NewVersionNotificationHtmlTemplate.cshtml"
       Write(RalviRio.Common.NotificationsMails.SR.NewVersionNotificationCaption(Model.NewVersion));

#line default
#line hidden

        WriteLiteral("\r\n            </div>\r\n            <table style=\"border-collapse: collapse; mar" +
"gin-left: 3px\">\r\n                <tr>\r\n                    <td>\r\n\r\n       " +
"                 <div style=\"color: #5a5a5a;font-family: \'Source Sans Pr" +
"o\',sans-serif;font-size: 14px;line-height: 21px;text-align: left;vertical-" +
"align: top;\">\r\n                            ");

#line 20 "NewVersionNotificationHtmlTemplate.cshtml"
                   Write(Html.Raw(RalviRio.Common.NotificationsMails.SR.NewVersionNotificationText));

#line default
#line hidden

        WriteLiteral("\r\n");

#line 21 "NewVersionNotificationHtmlTemplate.cshtml"
                         if (Model.SupportExpiryState == ExpiryState.Error || (Model.LicenseExpiryState == ExpiryState.Error && !Model.IsTrialProductKey))
                        {

#line default
#line hidden

#line 23 "NewVersionNotificationHtmlTemplate.cshtml"
                       Write(Html.Raw(RalviRio.Common.NotificationsMails.SR.NewVersionNotificationTextSupportExtension));

#line default
#line hidden

#line 24 "NewVersionNotificationHtmlTemplate.cshtml"
                        }
                        else
                        {

#line default
#line hidden

#line 26 "NewVersionNotificationHtmlTemplate.cshtml"
                       Write(Html.Raw(RalviRio.Common.NotificationsMails.SR.NewVersionNotificationTextDownload(Html.MakeLink(RalviRio.Common.NotificationsMails.SR.NewVersionNotificationTextDownloadLink, Model.DownloadUrl, Model.LinkColor, false))));

#line default
#line hidden

#line 27 "NewVersionNotificationHtmlTemplate.cshtml"
                        }

#line default
#line hidden

        WriteLiteral("                          <br />\r\n                            <span style=\"c" +
"olor: #5a5a5a;font-family: \'Source Sans Pro\',sans-serif;font-size: 14px;lin" +
"e-height: 21px;text-align: left;vertical-align: top; font-weight: 600\">\r\n " +
"                               ");

#line 30 "NewVersionNotificationHtmlTemplate.cshtml"
                       Write(Html.Raw(RalviRio.Common.NotificationsMails.SR.NewVersionNotificationTextHint(Html.MakeLink(RalviRio.Common.NotificationsMails.SR.NewVersionNotificationTextChangeLog, Model.ChangelogUrl, Model.LinkColor, false), Html.MakeLink(RalviRio.Common.NotificationsMails.SR.NewVersionNotificationTextUpdateNotices, Model.UpdateNoticesUrl, Model.LinkColor, false))));

#line default
#line hidden

        WriteLiteral("\r\n                            </span>\r\n                        </div>\r\n           " +
"         </td>\r\n                </tr>\r\n            </table>\r\n        </td" +
">\r\n    </tr>\r\n</table>\r\n");

    }
}
#pragma warning restore 1591
