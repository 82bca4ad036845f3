/*
 * Renders the edit-edition modal as a Razor page: a POST form aimed at the EditModal page, holding
 * a modal with a title header, a body of inputs and a footer with Cancel and Save buttons. Each
 * element opens a tag helper scope with a callback that writes its child content, so rendering
 * nests from ExecuteAsync through RenderFormContentAsync and RenderModalContentAsync to
 * RenderModalBodyAsync and its helpers. Every element follows the same order: Begin a scope on
 * ScopeManager, create and add the tag helper, set its properties and register matching
 * attributes, then call RunTagHelperAsync, which writes the output and ends the scope. The shared
 * _executionContext field holds the innermost open scope, so Begin and End calls must stay
 * strictly paired. Besides the fixed Id, ConcurrencyStamp, DisplayName and optional PlanId fields,
 * the body adds one control for each extension property registered for EditionInfoModel.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Localization;
using Microsoft.AspNetCore.Mvc.Razor.Internal;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.TagHelpers;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.Hosting;
using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.Extensions.Localization;
using Ixtetor.Saas.Host.Pages.Saas.Host.Editions;
using Ixtetor.Saas.Localization;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Form;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Modal;
using Ixtetor.Vcp.Data;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.ObjectExtending;

namespace AspNetCoreGeneratedDocument
{
    /// <summary>
    /// The Identifier metadata records the page path this class renders,
    /// /Pages/Saas/Host/Editions/EditModal.cshtml.
    /// </summary>
    [RazorCompiledItemMetadata("Identifier", "/Pages/Saas/Host/Editions/EditModal.cshtml")]
    internal sealed class Pages_Saas_Host_Editions_EditModal : Page
    {
        /// <summary>
        /// Static attribute objects are shared by every render of this page; this one gives the
        /// plan select's placeholder option an empty value.
        /// </summary>
        private static readonly TagHelperAttribute EmptyValueAttribute =
            new TagHelperAttribute("value", "", HtmlAttributeValueStyle.DoubleQuotes);

        /// <summary>
        /// Used only on the plan select, and added as a plain HTML attribute, so no tag helper
        /// property receives it.
        /// </summary>
        private static readonly TagHelperAttribute FormControlClassAttribute =
            new TagHelperAttribute("class", new HtmlString("form-control"), HtmlAttributeValueStyle.DoubleQuotes);

        /// <summary>
        /// Method and page are both copied into FormTagHelper properties in ExecuteAsync and also
        /// registered as attributes.
        /// </summary>
        private static readonly TagHelperAttribute PostMethodAttribute =
            new TagHelperAttribute("method", "post", HtmlAttributeValueStyle.DoubleQuotes);

        private static readonly TagHelperAttribute EditModalPageAttribute =
            new TagHelperAttribute("asp-page", "/Saas/Host/Editions/EditModal", HtmlAttributeValueStyle.DoubleQuotes);

        /// <summary>
        /// Added to the form as a plain HTML attribute rather than bound to a tag helper property.
        /// </summary>
        private static readonly TagHelperAttribute AutocompleteOffAttribute =
            new TagHelperAttribute("autocomplete", new HtmlString("off"), HtmlAttributeValueStyle.DoubleQuotes);

        /// <summary>
        /// One runner per page instance executes every tag helper scope in turn.
        /// </summary>
        private readonly TagHelperRunner _tagHelperRunner = new TagHelperRunner();

        /// <summary>
        /// Holds the innermost open scope; each Begin overwrites it and RunTagHelperAsync restores
        /// the parent context from ScopeManager.End.
        /// </summary>
        private TagHelperExecutionContext _executionContext;
        private TagHelperScopeManager _scopeManager;

        /// <summary>
        /// These fields keep only the most recently created helper of each kind; for example
        /// _inputTagHelper is replaced between the Id and ConcurrencyStamp inputs, and
        /// _vcpSelectTagHelper is reused for the plan select and for each extension-property
        /// select.
        /// </summary>
        private FormTagHelper _formTagHelper;
        private RenderAtEndOfFormTagHelper _renderAtEndOfFormTagHelper;
        private VcpModalTagHelper _modalTagHelper;
        private VcpModalHeaderTagHelper _modalHeaderTagHelper;
        private VcpModalBodyTagHelper _modalBodyTagHelper;
        private InputTagHelper _inputTagHelper;
        private VcpInputTagHelper _vcpInputTagHelper;
        private VcpSelectTagHelper _vcpSelectTagHelper;
        private OptionTagHelper _optionTagHelper;
        private VcpModalFooterTagHelper _modalFooterTagHelper;

        /// <summary>
        /// Passed to GetLocalizedDisplayName to build labels for extension properties.
        /// </summary>
        [RazorInject]
        public IStringLocalizerFactory StringLocalizerFactory { get; private set; }

        /// <summary>
        /// Localizes the fixed texts "Edit" and "EditionName".
        /// </summary>
        [RazorInject]
        public IHtmlLocalizer<SaasResource> L { get; private set; }

        [RazorInject]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }

        [RazorInject]
        public IUrlHelper Url { get; private set; }

        [RazorInject]
        public IViewComponentHelper Component { get; private set; }

        [RazorInject]
        public IJsonHelper Json { get; private set; }

        [RazorInject]
        public IHtmlHelper<EditModalModel> Html { get; private set; }

        /// <summary>
        /// Yields null when PageContext is null, and Model dereferences it without a check, so the
        /// page expects a populated page context.
        /// </summary>
        public new ViewDataDictionary<EditModalModel> ViewData =>
            (ViewDataDictionary<EditModalModel>)PageContext?.ViewData;

        public EditModalModel Model => ViewData.Model;

        private TagHelperScopeManager ScopeManager
        {
            get
            {
                // Created lazily on first use and bound to the page's writing-scope methods so
                // that nested content is buffered per scope.
                if (_scopeManager == null)
                {
                    _scopeManager = new TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }

                return _scopeManager;
            }
        }

        public override async Task ExecuteAsync()
        {
            // With Layout cleared, no layout page wraps this output.
            Layout = null;

            // The form scope is begun first; its content callback only runs when RunTagHelperAsync
            // asks for it.
            _executionContext = ScopeManager.Begin("form", TagMode.StartTagAndEndTag,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d6368435", RenderFormContentAsync);
            _formTagHelper = CreateTagHelper<FormTagHelper>();
            _executionContext.Add(_formTagHelper);
            _renderAtEndOfFormTagHelper = CreateTagHelper<RenderAtEndOfFormTagHelper>();
            _executionContext.Add(_renderAtEndOfFormTagHelper);
            // Each bound value is set on the tag helper property and also registered as an
            // attribute so it appears in the context's attribute list.
            _formTagHelper.Method = (string)PostMethodAttribute.Value;
            _executionContext.AddTagHelperAttribute(PostMethodAttribute);
            _formTagHelper.Page = (string)EditModalPageAttribute.Value;
            _executionContext.AddTagHelperAttribute(EditModalPageAttribute);
            // Registered with AddHtmlAttribute, so it passes through to the rendered form tag
            // unchanged.
            _executionContext.AddHtmlAttribute(AutocompleteOffAttribute);
            // Processes the form and, through the callback, everything inside it.
            await RunTagHelperAsync();
        }

        private async Task RenderFormContentAsync()
        {
            WriteLiteral("\r\n    ");
            // The modal's child content (header, body, footer) comes from RenderModalContentAsync.
            _executionContext = ScopeManager.Begin("vcp-modal", TagMode.StartTagAndEndTag,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d6368721", RenderModalContentAsync);
            _modalTagHelper = CreateTagHelper<VcpModalTagHelper>();
            _executionContext.Add(_modalTagHelper);
            await RunTagHelperAsync();
            WriteLiteral("\r\n");
        }

        private async Task RenderModalContentAsync()
        {
            WriteLiteral("\r\n        ");
            _executionContext = ScopeManager.Begin("vcp-modal-header", TagMode.StartTagAndEndTag,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d6369024", RenderNothingAsync);
            _modalHeaderTagHelper = CreateTagHelper<VcpModalHeaderTagHelper>();
            _executionContext.Add(_modalHeaderTagHelper);
            // The title joins three parts, so a localized "Edit" and an edition named "Gold" yield
            // "Edit - Gold"; Model.Edition must be non-null here.
            _modalHeaderTagHelper.Title = WriteAttributeValue(L["Edit"].Value, " - ", Model.Edition.DisplayName);
            _executionContext.AddTagHelperAttribute("title", _modalHeaderTagHelper.Title, HtmlAttributeValueStyle.DoubleQuotes);
            await RunTagHelperAsync();

            WriteLiteral("\r\n        ");
            _executionContext = ScopeManager.Begin("vcp-modal-body", TagMode.StartTagAndEndTag,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d63611294", RenderModalBodyAsync);
            _modalBodyTagHelper = CreateTagHelper<VcpModalBodyTagHelper>();
            _executionContext.Add(_modalBodyTagHelper);
            await RunTagHelperAsync();

            WriteLiteral("\r\n        ");
            _executionContext = ScopeManager.Begin("vcp-modal-footer", TagMode.StartTagAndEndTag,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d63638481", RenderNothingAsync);
            _modalFooterTagHelper = CreateTagHelper<VcpModalFooterTagHelper>();
            _executionContext.Add(_modalFooterTagHelper);
            // Both buttons are combined as flags in one value.
            _modalFooterTagHelper.Buttons = VcpModalButtons.Cancel | VcpModalButtons.Save;
            _executionContext.AddTagHelperAttribute("buttons", _modalFooterTagHelper.Buttons, HtmlAttributeValueStyle.DoubleQuotes);
            await RunTagHelperAsync();
            WriteLiteral("\r\n    ");
        }

        private async Task RenderModalBodyAsync()
        {
            WriteLiteral("\r\n            ");
            _executionContext = ScopeManager.Begin("input", TagMode.SelfClosing,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d63611615", RenderNothingAsync);
            _inputTagHelper = CreateTagHelper<InputTagHelper>();
            _executionContext.Add(_inputTagHelper);
            // Binding to Id and ConcurrencyStamp puts both values inside the form, so they are
            // submitted together with the edited fields.
            _inputTagHelper.For = ModelExpressionProvider.CreateModelExpression(ViewData, __model => __model.Edition.Id);
            _executionContext.AddTagHelperAttribute("asp-for", _inputTagHelper.For, HtmlAttributeValueStyle.DoubleQuotes);
            await RunTagHelperAsync();

            WriteLiteral("\r\n            ");
            _executionContext = ScopeManager.Begin("input", TagMode.SelfClosing,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d63613341", RenderNothingAsync);
            _inputTagHelper = CreateTagHelper<InputTagHelper>();
            _executionContext.Add(_inputTagHelper);
            _inputTagHelper.For = ModelExpressionProvider.CreateModelExpression(ViewData, __model => __model.Edition.ConcurrencyStamp);
            _executionContext.AddTagHelperAttribute("asp-for", _inputTagHelper.For, HtmlAttributeValueStyle.DoubleQuotes);
            await RunTagHelperAsync();

            WriteLiteral("\r\n            ");
            _executionContext = ScopeManager.Begin("vcp-input", TagMode.SelfClosing,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d63615081", RenderNothingAsync);
            _vcpInputTagHelper = CreateTagHelper<VcpInputTagHelper>();
            _executionContext.Add(_vcpInputTagHelper);
            _vcpInputTagHelper.AspFor = ModelExpressionProvider.CreateModelExpression(ViewData, __model => __model.Edition.DisplayName);
            _executionContext.AddTagHelperAttribute("asp-for", _vcpInputTagHelper.AspFor, HtmlAttributeValueStyle.DoubleQuotes);
            // The label is the localized edition name text followed by " *", for example "Edition
            // name *".
            _vcpInputTagHelper.Label = WriteAttributeValue(L["EditionName"].Value, " *");
            _executionContext.AddTagHelperAttribute("label", _vcpInputTagHelper.Label, HtmlAttributeValueStyle.DoubleQuotes);
            await RunTagHelperAsync();

            WriteLiteral("\r\n\r\n");
            // A null Plans makes the comparison false, as does an empty list, so the plan select
            // appears only when at least one plan exists.
            if (Model.Plans?.Count > 0)
            {
                WriteLiteral("                ");
                // The select's own child content is only the placeholder option written by
                // RenderPlanOptionsAsync.
                _executionContext = ScopeManager.Begin("vcp-select", TagMode.StartTagAndEndTag,
                    "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d63618089", RenderPlanOptionsAsync);
                _vcpSelectTagHelper = CreateTagHelper<VcpSelectTagHelper>();
                _executionContext.Add(_vcpSelectTagHelper);
                _executionContext.AddHtmlAttribute(FormControlClassAttribute);
                _vcpSelectTagHelper.AspFor = ModelExpressionProvider.CreateModelExpression(ViewData, __model => __model.Edition.PlanId);
                _executionContext.AddTagHelperAttribute("asp-for", _vcpSelectTagHelper.AspFor, HtmlAttributeValueStyle.DoubleQuotes);
                await RunTagHelperAsync();
                WriteLiteral("\r\n");
            }

            WriteLiteral("\r\n");
            // Each property registered for EditionInfoModel gets one control, chosen by the checks
            // below.
            foreach (var propertyInfo in ObjectExtensionManager.Instance.GetProperties<EditModalModel.EditionInfoModel>())
            {
                // Names ending in "_Text" are skipped because they hold the display text of a
                // lookup property; RenderExtraPropertySelectAsync reads them as name plus "_Text",
                // for example "Region_Text" for "Region".
                if (propertyInfo.Name.EndsWith("_Text"))
                {
                    continue;
                }

                // Enum properties and properties with a non-empty lookup URL become selects;
                // everything else becomes an input.
                var isSelect = propertyInfo.Type.IsEnum ||
                               !propertyInfo.Lookup.Url.IsNullOrEmpty();

                if (isSelect)
                {
                    if (propertyInfo.Type.IsEnum)
                    {
                        // For enum properties the stored extra value is passed to ToEnum with the
                        // property type before the select binds to the same key.
                        Model.Edition.ExtraProperties.ToEnum(propertyInfo.Name, propertyInfo.Type);
                    }

                    await RenderExtraPropertySelectAsync(propertyInfo);
                }
                else
                {
                    await RenderExtraPropertyInputAsync(propertyInfo);
                }
            }

            WriteLiteral("        ");
        }

        /// <summary>
        /// The placeholder option carries an empty value and the text "-".
        /// </summary>
        private async Task RenderPlanOptionsAsync()
        {
            WriteLiteral("\r\n                    ");
            _executionContext = ScopeManager.Begin("option", TagMode.StartTagAndEndTag,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d63618422", RenderEmptyOptionTextAsync);
            _optionTagHelper = CreateTagHelper<OptionTagHelper>();
            _executionContext.Add(_optionTagHelper);
            _optionTagHelper.Value = (string)EmptyValueAttribute.Value;
            _executionContext.AddTagHelperAttribute(EmptyValueAttribute);
            await RunTagHelperAsync();
            WriteLiteral("\r\n                ");
        }

        /// <summary>
        /// Writes the visible text of the placeholder option.
        /// </summary>
        private Task RenderEmptyOptionTextAsync()
        {
            WriteLiteral("-");
            return Task.CompletedTask;
        }

        private async Task RenderExtraPropertySelectAsync(ObjectExtensionPropertyInfo propertyInfo)
        {
            WriteLiteral("                        ");
            _executionContext = ScopeManager.Begin("vcp-select", TagMode.StartTagAndEndTag,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d63622612", RenderNothingAsync);
            _vcpSelectTagHelper = CreateTagHelper<VcpSelectTagHelper>();
            _executionContext.Add(_vcpSelectTagHelper);

            // The expression indexes ExtraProperties by the property name captured from
            // propertyInfo, so each control binds to its own key.
            _vcpSelectTagHelper.AspFor = ModelExpressionProvider.CreateModelExpression<EditModalModel, object>(
                ViewData, __model => __model.Edition.ExtraProperties[propertyInfo.Name]);
            _executionContext.AddTagHelperAttribute("asp-for", _vcpSelectTagHelper.AspFor, HtmlAttributeValueStyle.DoubleQuotes);

            // The label comes from the property's localized display name, looked up with the
            // "DisplayName:" prefix.
            _vcpSelectTagHelper.Label = WriteAttributeValue(propertyInfo.GetLocalizedDisplayName(StringLocalizerFactory, "DisplayName:"));
            _executionContext.AddTagHelperAttribute("label", _vcpSelectTagHelper.Label, HtmlAttributeValueStyle.DoubleQuotes);

            // Each autocomplete attribute is filled from propertyInfo.Lookup; for an enum property
            // whose lookup URL is empty these are written from the empty lookup values.
            _vcpSelectTagHelper.AutocompleteApiUrl = WriteAttributeValue(propertyInfo.Lookup.Url);
            _executionContext.AddTagHelperAttribute("autocomplete-api-url", _vcpSelectTagHelper.AutocompleteApiUrl, HtmlAttributeValueStyle.DoubleQuotes);

            // The selected item's name and value come from two keys, so for "Region" the name is
            // read from "Region_Text" and the value from "Region".
            _vcpSelectTagHelper.AutocompleteSelectedItemName = WriteAttributeValue(Model.Edition.GetProperty(propertyInfo.Name + "_Text"));
            _executionContext.AddTagHelperAttribute("autocomplete-selected-item-name", _vcpSelectTagHelper.AutocompleteSelectedItemName, HtmlAttributeValueStyle.DoubleQuotes);

            _vcpSelectTagHelper.AutocompleteSelectedItemValue = WriteAttributeValue(Model.Edition.GetProperty(propertyInfo.Name));
            _executionContext.AddTagHelperAttribute("autocomplete-selected-item-value", _vcpSelectTagHelper.AutocompleteSelectedItemValue, HtmlAttributeValueStyle.DoubleQuotes);

            _vcpSelectTagHelper.AutocompleteFilterParamName = WriteAttributeValue(propertyInfo.Lookup.FilterParamName);
            _executionContext.AddTagHelperAttribute("autocomplete-filter-param-name", _vcpSelectTagHelper.AutocompleteFilterParamName, HtmlAttributeValueStyle.DoubleQuotes);

            _vcpSelectTagHelper.AutocompleteItemsPropertyName = WriteAttributeValue(propertyInfo.Lookup.ResultListPropertyName);
            _executionContext.AddTagHelperAttribute("autocomplete-items-property-name", _vcpSelectTagHelper.AutocompleteItemsPropertyName, HtmlAttributeValueStyle.DoubleQuotes);

            _vcpSelectTagHelper.AutocompleteDisplayPropertyName = WriteAttributeValue(propertyInfo.Lookup.DisplayPropertyName);
            _executionContext.AddTagHelperAttribute("autocomplete-display-property-name", _vcpSelectTagHelper.AutocompleteDisplayPropertyName, HtmlAttributeValueStyle.DoubleQuotes);

            _vcpSelectTagHelper.AutocompleteValuePropertyName = WriteAttributeValue(propertyInfo.Lookup.ValuePropertyName);
            _executionContext.AddTagHelperAttribute("autocomplete-value-property-name", _vcpSelectTagHelper.AutocompleteValuePropertyName, HtmlAttributeValueStyle.DoubleQuotes);

            await RunTagHelperAsync();
            WriteLiteral("\r\n");
        }

        private async Task RenderExtraPropertyInputAsync(ObjectExtensionPropertyInfo propertyInfo)
        {
            WriteLiteral("                        ");
            // Extension properties that are neither enums nor lookups render as a self-closing
            // input.
            _executionContext = ScopeManager.Begin("vcp-input", TagMode.SelfClosing,
                "47ead9debd60c42f57acc1bb4174563d22b7bdf3d1c7708b7c0847a8e671d63632032", RenderNothingAsync);
            _vcpInputTagHelper = CreateTagHelper<VcpInputTagHelper>();
            _executionContext.Add(_vcpInputTagHelper);

            // The input type is taken from the property info rather than fixed.
            _vcpInputTagHelper.InputTypeName = WriteAttributeValue(propertyInfo.GetInputType());
            _executionContext.AddTagHelperAttribute("type", _vcpInputTagHelper.InputTypeName, HtmlAttributeValueStyle.DoubleQuotes);

            _vcpInputTagHelper.AspFor = ModelExpressionProvider.CreateModelExpression<EditModalModel, object>(
                ViewData, __model => __model.Edition.ExtraProperties[propertyInfo.Name]);
            _executionContext.AddTagHelperAttribute("asp-for", _vcpInputTagHelper.AspFor, HtmlAttributeValueStyle.DoubleQuotes);

            _vcpInputTagHelper.Label = WriteAttributeValue(propertyInfo.GetLocalizedDisplayName(StringLocalizerFactory, "DisplayName:"));
            _executionContext.AddTagHelperAttribute("label", _vcpInputTagHelper.Label, HtmlAttributeValueStyle.DoubleQuotes);

            // Format and value are both derived from the property info, the value from the
            // edition's current stored value for the same name.
            _vcpInputTagHelper.Format = WriteAttributeValue(propertyInfo.GetInputFormatOrNull());
            _executionContext.AddTagHelperAttribute("asp-format", _vcpInputTagHelper.Format, HtmlAttributeValueStyle.DoubleQuotes);

            _vcpInputTagHelper.Value = WriteAttributeValue(propertyInfo.GetInputValueOrNull(Model.Edition.GetProperty(propertyInfo.Name)));
            _executionContext.AddTagHelperAttribute("value", _vcpInputTagHelper.Value, HtmlAttributeValueStyle.DoubleQuotes);

            await RunTagHelperAsync();
            WriteLiteral("\r\n");
        }

        /// <summary>
        /// Content callback for elements that have no child content.
        /// </summary>
        private static Task RenderNothingAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Buffers each part in a tag helper attribute scope and returns the joined text, so
        /// ("Edit", " - ", "Gold") returns "Edit - Gold"; WriteLiteral writes each part's string
        /// form.
        /// </summary>
        private string WriteAttributeValue(params object[] parts)
        {
            BeginWriteTagHelperAttribute();
            foreach (var part in parts)
            {
                WriteLiteral(part);
            }

            return EndWriteTagHelperAttribute();
        }

        /// <summary>
        /// Runs the current scope's tag helpers, renders the child content through the scope's
        /// callback only if no helper already set the content, writes the result, then ends the
        /// scope so _executionContext returns to the parent; writing must come before End because
        /// End replaces the context being written.
        /// </summary>
        private async Task RunTagHelperAsync()
        {
            await _tagHelperRunner.RunAsync(_executionContext).ConfigureAwait(false);
            if (!_executionContext.Output.IsContentModified)
            {
                await _executionContext.SetOutputContentAsync().ConfigureAwait(false);
            }

            Write(_executionContext.Output);
            _executionContext = ScopeManager.End();
        }
    }
}
