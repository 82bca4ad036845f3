// Stand-in for the framework's form tag helpers: a labelled input or select bound to asp-for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.TagHelpers;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Ixtetor.Vcp.ObjectExtending;

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Form
{
    // Names the page model's property that holds the select's items.
    public class SelectItemsAttribute(string itemsListPropertyName) : Attribute
    {
        public string ItemsListPropertyName { get; } = itemsListPropertyName;
    }

    public class VcpInputTagHelper : TagHelper
    {
        public ModelExpression AspFor { get; set; }

        public string Label { get; set; }

        [HtmlAttributeName("type")]
        public string InputTypeName { get; set; }

        [HtmlAttributeName("asp-format")]
        public string Format { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// No validation message is rendered under the input here, unlike the framework's input,
        /// which adds one for the bound property.
        /// </summary>
        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            var model = AspFor.Model;
            var type = InputTypeName ?? (AspFor.Metadata.UnderlyingOrModelType == typeof(bool) ? "checkbox" : "text");
            var value = Value ?? (model == null ? null : string.Format(Format ?? "{0}", model));
            output.TagName = "input";
            output.TagMode = TagMode.SelfClosing;
            output.Attributes.SetAttribute("type", type);
            if (type == "checkbox")
            {
                // As with ASP.NET Core's checkbox, "false" is posted when the box is left unticked.
                output.Attributes.SetAttribute("value", "true");
                if (bool.TryParse(value, out var isChecked) && isChecked)
                {
                    output.Attributes.SetAttribute("checked", "checked");
                }
                output.PostElement.AppendHtml($"<input type=\"hidden\" name=\"{HtmlEncoder.Default.Encode(AspFor.Name)}\" value=\"false\" />");
            }
            else if (value != null)
            {
                output.Attributes.SetAttribute("value", value);
            }
            WrapWithLabel(output, AspFor, Label, type == "checkbox" ? "form-check-input" : "form-control");
        }

        internal static void WrapWithLabel(TagHelperOutput output, ModelExpression aspFor, string label, string cssClass)
        {
            var id = TagBuilder.CreateSanitizedId(aspFor.Name, "_");
            output.Attributes.SetAttribute("id", id);
            output.Attributes.SetAttribute("name", aspFor.Name);
            output.AddClass(cssClass, HtmlEncoder.Default);
            output.PreElement.AppendHtml($"<div class=\"mb-3\"><label class=\"form-label\" for=\"{id}\">")
                .Append(label ?? aspFor.Metadata.DisplayName ?? aspFor.Metadata.PropertyName).AppendHtml("</label>");
            output.PostElement.AppendHtml("</div>");
        }
    }

    public class VcpSelectTagHelper : TagHelper
    {
        public ModelExpression AspFor { get; set; }

        public IEnumerable<SelectListItem> AspItems { get; set; }

        public string Label { get; set; }

        public string AutocompleteApiUrl { get; set; }

        public string AutocompleteSelectedItemName { get; set; }

        public string AutocompleteSelectedItemValue { get; set; }

        public string AutocompleteFilterParamName { get; set; }

        public string AutocompleteItemsPropertyName { get; set; }

        public string AutocompleteDisplayPropertyName { get; set; }

        public string AutocompleteValuePropertyName { get; set; }

        [ViewContext]
        [HtmlAttributeNotBound]
        public ViewContext ViewContext { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            var value = AspFor.Model?.ToString();
            var items = AspItems ?? GetItems();
            output.TagName = "select";
            output.TagMode = TagMode.StartTagAndEndTag;
            if (!AutocompleteApiUrl.IsNullOrEmpty())
            {
                // Only the stored item (or an empty one) is rendered; vcp.js loads the rest from the URL.
                output.Attributes.SetAttribute("data-api-url", AutocompleteApiUrl);
                output.Attributes.SetAttribute("data-filter-param-name", AutocompleteFilterParamName);
                output.Attributes.SetAttribute("data-items-property-name", AutocompleteItemsPropertyName);
                output.Attributes.SetAttribute("data-display-property-name", AutocompleteDisplayPropertyName);
                output.Attributes.SetAttribute("data-value-property-name", AutocompleteValuePropertyName);
                value = AutocompleteSelectedItemValue;
                items = [new SelectListItem(AutocompleteSelectedItemName, value)];
            }

            // Options written inside the element stay first.
            foreach (var item in items)
            {
                var option = new TagBuilder("option");
                option.Attributes["value"] = item.Value;
                if (item.Selected || item.Value == value)
                {
                    option.Attributes["selected"] = "selected";
                }
                option.InnerHtml.Append(item.Text);
                output.PostContent.AppendHtml(option);
            }
            VcpInputTagHelper.WrapWithLabel(output, AspFor, Label, "form-select");
        }

        private IEnumerable<SelectListItem> GetItems()
        {
            var attribute = AspFor.Metadata.ContainerType?.GetProperty(AspFor.Metadata.PropertyName)?.GetCustomAttribute<SelectItemsAttribute>();
            if (attribute != null)
            {
                var pageModel = ViewContext.ViewData.Model;
                return (IEnumerable<SelectListItem>)pageModel.GetType().GetProperty(attribute.ItemsListPropertyName).GetValue(pageModel);
            }

            var type = AspFor.Model?.GetType() ?? AspFor.Metadata.UnderlyingOrModelType;
            // Enum options show the raw member names here, where the framework's select shows a
            // localized text for each member.
            return type.IsEnum ? Enum.GetNames(type).Select(name => new SelectListItem(name, name)) : [];
        }
    }
}
