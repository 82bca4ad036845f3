// Stand-in for the framework's modal tag helpers: a plain dialog markup that vcp.js shows and posts.
using System;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Modal
{
    public enum VcpModalSize
    {
        Default,
        Large
    }

    [Flags]
    public enum VcpModalButtons
    {
        Cancel = 1,
        Save = 2
    }

    public class VcpModalTagHelper : TagHelper
    {
        public VcpModalSize Size { get; set; }

        /// <summary>
        /// Only the dialog div is rendered here, while the framework's modal also wraps it in the
        /// outer modal div and puts a content div inside it.
        /// </summary>
        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            output.TagName = "div";
            output.Attributes.SetAttribute("class", Size == VcpModalSize.Large ? "modal-dialog modal-lg" : "modal-dialog");
        }
    }

    public class VcpModalHeaderTagHelper : TagHelper
    {
        public string Title { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            output.TagName = "div";
            output.Attributes.SetAttribute("class", "modal-header");
            output.PreContent.AppendHtml("<h5 class=\"modal-title\">").Append(Title).AppendHtml("</h5>");
        }
    }

    public class VcpModalBodyTagHelper : TagHelper
    {
        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            output.TagName = "div";
            output.Attributes.SetAttribute("class", "modal-body");
        }
    }

    public class VcpModalFooterTagHelper : TagHelper
    {
        public VcpModalButtons Buttons { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            output.TagName = "div";
            output.Attributes.SetAttribute("class", "modal-footer");
            if (Buttons.HasFlag(VcpModalButtons.Cancel))
            {
                // The button texts are fixed English words here, where the framework's footer
                // localizes them.
                output.PostContent.AppendHtml("<button type=\"button\" class=\"btn btn-secondary\" data-dismiss=\"modal\">Cancel</button>");
            }
            if (Buttons.HasFlag(VcpModalButtons.Save))
            {
                output.PostContent.AppendHtml("<button type=\"submit\" class=\"btn btn-primary\">Save</button>");
            }
        }
    }
}
