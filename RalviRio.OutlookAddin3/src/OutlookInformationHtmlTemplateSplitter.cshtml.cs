using System.CodeDom.Compiler;
using RalviRio.Common.NotificationsMails;
using System.Web;

#line hidden

[System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
internal sealed class FooterHtmlTemplate : RazorTemplateBase<MailBodyModel>
{
    #line hidden

    public override void Execute()
    {
        WriteLiteral("\r\n");

        WriteLiteral("\r\n");

        WriteLiteral("\r\n<div style=\"border-top: 1px solid #e5e5e5; width: 100%; height: 30px; mso-li" +
"ne-height-alt: 18px; mso-margin-top-alt: 18px;\">\r\n    <span style=\"color: #" +
"5a5a5a; font-family: \'Source Sans Pro\',sans-serif; font-size: 11px; text-al" +
"ign: left; vertical-align: top;\">\r\n        ");

#line 15 "OutlookInformationHtmlTemplate.cshtml"
Write(Model.Footer);

#line default
#line hidden

        WriteLiteral("\r\n    </span>\r\n</div>\r\n\r\n\r\n");

    }
}
#pragma warning restore 1591
