// Stand-in for the framework's layout tag helpers (cards, grid, tabs, table, script bundles) as plain HTML.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Mvc.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers
{
    /// <summary>
    /// Script bundles here only pass their script elements through, whereas the framework's bundle
    /// combines the listed files into one.
    /// </summary>
    [HtmlTargetElement("vcp-card")]
    [HtmlTargetElement("vcp-card-body")]
    [HtmlTargetElement("vcp-row")]
    [HtmlTargetElement("vcp-column")]
    [HtmlTargetElement("vcp-table")]
    [HtmlTargetElement("vcp-tabs")]
    [HtmlTargetElement("vcp-tab")]
    [HtmlTargetElement("vcp-script-bundle")]
    [HtmlTargetElement("vcp-script")]
    public class VcpElementTagHelper : TagHelper
    {
        // A null tag renders only the content; tabs are shown one after another as fieldsets.
        private static readonly Dictionary<string, (string Tag, string CssClass)> Elements = new()
        {
            ["vcp-card"] = ("div", "card"),
            ["vcp-card-body"] = ("div", "card-body"),
            ["vcp-row"] = ("div", "row"),
            ["vcp-column"] = ("div", "col"),
            ["vcp-table"] = ("table", "table"),
            ["vcp-tabs"] = ("div", "tabs"),
            ["vcp-tab"] = ("fieldset", "tab"),
            ["vcp-script-bundle"] = (null, null),
            ["vcp-script"] = ("script", null)
        };

        public string Title { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            var (tag, cssClass) = Elements[context.TagName];
            output.TagName = tag;
            output.TagMode = TagMode.StartTagAndEndTag;
            if (cssClass != null)
            {
                output.AddClass(cssClass, HtmlEncoder.Default);
            }
            if (Title != null)
            {
                output.PreContent.AppendHtml("<legend>").Append(Title).AppendHtml("</legend>");
            }
        }
    }
}
