#line hidden

[System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
internal sealed class LicenseInfoHtmlTemplate : RazorTemplateBase<LicenseInfoModel>
{
    #line hidden

    public string StateToCss(ExpiryState state)
    {
        switch (state)
        {
            case ExpiryState.Error:
                return "color: red; font-weight: bold;";
            case ExpiryState.Warning:
                return "color: #ffbb00; font-weight: bold;";
            case ExpiryState.OK:
                return "color: green; font-weight: bold;";
            case ExpiryState.Hidden:
            case ExpiryState.None:
            default:
                return "color: #5a5a5a;";
        }
    }

    public override void Execute()
    {
        WriteLiteral("\r\n");

        WriteLiteral("\r\n");



        WriteLiteral("\r\n");




        WriteLiteral("\r\n\r\n<table style=\"border-collapse: collapse; height: auto; margin: 0 0 15px 0; " +
"width: 100%;\">\r\n    <tr>\r\n        <td style=\"vertical-align: top;width: 50%" +
";margin-right: 10px;\">\r\n            \r\n            <div style=\"color: #2e3d" +
"98; font-family: \'Source Sans Pro\',sans-serif; font-size: 18px; border-bott" +
"om: 1px solid #ebebeb; padding: 0 3px 0 3px; margin-bottom: 4px; line-heigh" +
"t: 36px; height: 30px; margin-right: 20px; \">\r\n                ");

#line 31 "OutlookInformationHtmlTemplate.cshtml"
       Write(RalviRio.Common.NotificationsMails.SR.License);

#line default
#line hidden

        WriteLiteral("\r\n            </div>\r\n            <table style=\"border-collapse: collapse;" +
" margin-left: 3px\">\r\n                <tr>\r\n                    <td style=\"" +
"color: #5a5a5a;font-family: \'Source Sans Pro\',sans-serif;font-size: 14px;te" +
"xt-align: left;vertical-align: top;line-height: 21px;padding-bottom:0;max-w" +
"idth: 270px;overflow: hidden;white-space: nowrap;padding-right: 50px;\">\r\n  " +
"                      ");

#line 34 "OutlookInformationHtmlTemplate.cshtml"
               Write(RalviRio.Common.NotificationsMails.SR.LicensedTo);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                    <td style=\"color: #5a" +
"5a5a;font-family: \'Source Sans Pro\',sans-serif;font-size: 14px;text-align:" +
" left;vertical-align: top;line-height: 21px;padding-bottom:0;\">\r\n          " +
"              ");

#line 37 "OutlookInformationHtmlTemplate.cshtml"
               Write(Model.LicensedTo);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                </tr>\r\n");

#line 40 "OutlookInformationHtmlTemplate.cshtml"
             if (Model.SupportExpiryState != ExpiryState.Hidden)
            {

#line default
#line hidden

        WriteLiteral("                <tr>\r\n                    <td style=\"color: #5a" +
"5a5a;font-family: \'Source Sans Pro\',sans-serif;font-size: 14px;text-align:" +
" left;vertical-align: top;line-height: 21px;padding-bottom:0;max-width: 270p" +
"x;overflow: hidden;white-space: nowrap;padding-right: 50px;\">\r\n            " +
"            ");

#line 43 "OutlookInformationHtmlTemplate.cshtml"
               Write(RalviRio.Common.NotificationsMails.SR.SupportExpiryDate);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                    <td style=\"font-family" +
": \'Source Sans Pro\',sans-serif;font-size: 14px;text-align: left;vertical-a" +
"lign: top;line-height: 21px;padding-bottom:0; ");

#line 45 "OutlookInformationHtmlTemplate.cshtml"
                                                                                 Write(StateToCss(Model.SupportExpiryState));

#line default
#line hidden

        WriteLiteral("\">\r\n                        ");

#line 46 "OutlookInformationHtmlTemplate.cshtml"
               Write(Model.SupportExpiryDateText);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                </tr>\r\n");

#line 49 "OutlookInformationHtmlTemplate.cshtml"
            }

#line default
#line hidden

#line 51 "OutlookInformationHtmlTemplate.cshtml"
             if (Model.LicenseExpiryState != ExpiryState.Hidden)
            {

#line default
#line hidden

        WriteLiteral("                <tr>\r\n                    <td style=\"color: #5a" +
"5a5a;font-family: \'Source Sans Pro\',sans-serif;font-size: 14px;text-align:" +
" left;vertical-align: top;line-height: 21px;padding-bottom:0;max-width: 270p" +
"x;overflow: hidden;white-space: nowrap;padding-right: 50px;\">\r\n            " +
"            ");

#line 54 "OutlookInformationHtmlTemplate.cshtml"
               Write(RalviRio.Common.NotificationsMails.SR.LicenseExpiryDate);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                    <td style=\"font-family" +
": \'Source Sans Pro\',sans-serif;font-size: 14px;text-align: left;vertical-a" +
"lign: top;line-height: 21px;padding-bottom:0; ");

#line 56 "OutlookInformationHtmlTemplate.cshtml"
                                                                                 Write(StateToCss(Model.LicenseExpiryState));

#line default
#line hidden

        WriteLiteral("\">\r\n                        ");

#line 57 "OutlookInformationHtmlTemplate.cshtml"
               Write(Model.LicenseExpiryDateText);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                </tr>\r\n");

#line 60 "OutlookInformationHtmlTemplate.cshtml"
            }

#line default
#line hidden

        WriteLiteral("                <tr>\r\n                    <td style=\"color: #5a5a5a;f" +
"ont-family: \'Source Sans Pro\',sans-serif;font-size: 14px;text-align: left;v" +
"ertical-align: top;line-height: 21px;padding-bottom:0;max-width: 270px;over" +
"flow: hidden;white-space: nowrap;padding-right: 50px;\">\r\n                  " +
"      ");

#line 65 "OutlookInformationHtmlTemplate.cshtml"
               Write(RalviRio.Common.NotificationsMails.SR.Users);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                    <td style=\"font-family:" +
" \'Source Sans Pro\',sans-serif;font-size: 14px;text-align: left;vertical-ali" +
"gn: top;line-height: 21px;padding-bottom:0; ");

#line 67 "OutlookInformationHtmlTemplate.cshtml"
                                                                         Write(StateToCss(Model.NamedUsersState));

#line default
#line hidden

        WriteLiteral("\">\r\n                        ");

#line 68 "OutlookInformationHtmlTemplate.cshtml"
               Write(Model.NamedUsersText);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                </tr>\r\n            </tabl" +
"e>\r\n\r\n        </td>\r\n\r\n        <td style=\"vertical-align: top;width: 50%;m" +
"argin-left: 10px;\">\r\n\r\n            <div style=\"color: #2e3d98; font-family:" +
" \'Source Sans Pro\',sans-serif; font-size: 18px; border-bottom: 1px solid #" +
"ebebeb; padding: 0 3px 0 3px; margin-bottom: 4px; line-height: 36px; height" +
": 30px \">\r\n                ");

#line 79 "OutlookInformationHtmlTemplate.cshtml"
       Write(RalviRio.Common.NotificationsMails.SR.Server);

#line default
#line hidden

        WriteLiteral("\r\n            </div>\r\n            <table style=\"border-collapse: collapse;" +
" margin-left: 3px\">\r\n                <tr>\r\n                    <td style=\"" +
"color: #5a5a5a;font-family: \'Source Sans Pro\',sans-serif;font-size: 14px;te" +
"xt-align: left;vertical-align: top;line-height: 21px;padding-bottom:0;max-w" +
"idth: 270px;overflow: hidden;white-space: nowrap;padding-right: 50px;\">\r\n  " +
"                      ");

#line 82 "OutlookInformationHtmlTemplate.cshtml"
               Write(RalviRio.Common.NotificationsMails.SR.ServerName);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                    <td style=\"color: #5a" +
"5a5a;font-family: \'Source Sans Pro\',sans-serif;font-size: 14px;text-align:" +
" left;vertical-align: top;line-height: 21px;padding-bottom:0;\">\r\n          " +
"              ");

#line 85 "OutlookInformationHtmlTemplate.cshtml"
               Write(Model.ServerName);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                </tr>\r\n                <tr>\r" +
"\n                    <td style=\"color: #5a5a5a;font-family: \'Source Sans Pr" +
"o\',sans-serif;font-size: 14px;text-align: left;vertical-align: top;line-he" +
"ight: 21px;padding-bottom:0;max-width: 270px;overflow: hidden;white-space: " +
"nowrap;padding-right: 50px;\">\r\n                        ");

#line 90 "OutlookInformationHtmlTemplate.cshtml"
               Write(RalviRio.Common.NotificationsMails.SR.OS);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                    <td style=\"color: #5a5a5" +
"a;font-family: \'Source Sans Pro\',sans-serif;font-size: 14px;text-align: left" +
";vertical-align: top;line-height: 21px;padding-bottom:0;\">\r\n               " +
"         ");

#line 93 "OutlookInformationHtmlTemplate.cshtml"
               Write(Model.ServerOperatingSystem);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                </tr>\r\n                <tr>\r" +
"\n                    <td style=\"color: #5a5a5a;font-family: \'Source Sans Pr" +
"o\',sans-serif;font-size: 14px;text-align: left;vertical-align: top;line-he" +
"ight: 21px;padding-bottom:0;max-width: 270px;overflow: hidden;white-space: " +
"nowrap;padding-right: 50px;\">\r\n                        ");

#line 98 "OutlookInformationHtmlTemplate.cshtml"
               Write(RalviRio.Common.NotificationsMails.SR.Version);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                    <td style=\"color: #5a5a5" +
"a;font-family: \'Source Sans Pro\',sans-serif;font-size: 14px;text-align: left" +
";vertical-align: top;line-height: 21px;padding-bottom:0;\">\r\n               " +
"         ");

#line 101 "OutlookInformationHtmlTemplate.cshtml"
               Write(Model.VersionText);

#line default
#line hidden

        WriteLiteral("\r\n                    </td>\r\n                </tr>\r\n            </table>" +
"\r\n\r\n        </td>\r\n    </tr>\r\n</table>\r\n");

    }
}
#pragma warning restore 1591
