#line hidden

[System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
internal sealed class HeaderHtmlTemplate : RazorTemplateBase<MailBodyModel>
{
    #line hidden

    public override void Execute()
    {
        WriteLiteral("\r\n");

        WriteLiteral("\r\n");


        WriteLiteral("\r\n<div style=\"border-bottom: 2px solid #ebebeb; margin-bottom: 10px; width: 100%; " +
"mso-line-height-alt: 18px; mso-margin-top-alt: 18px; padding-bottom: 10px\">\r\n  " +
"  <table style=\"border-collapse: collapse; width: 100%;\">\r\n        <tr>\r\n   " +
"         <td style=\"vertical-align: middle; height: 72px;\">\r\n               " +
" <img src=\"cid:ms-header.png\" />\r\n            </td>\r\n            <td style" +
"=\"font-family: \'Source Sans Pro\',sans-serif; color: #5a5a5a; font-weight: 30" +
"0; font-size: 32px; text-align: center; vertical-align: middle; width: 100%" +
"\">\r\n                ");

#line 12 "OutlookInformationHtmlTemplate.cshtml"
       Write(Model.Caption);

#line default
#line hidden

        WriteLiteral("\r\n            </td>\r\n        </tr>\r\n    </table>\r\n</div>\r\n");

    }
}
#pragma warning restore 1591
