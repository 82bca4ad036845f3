// Stand-in for the framework's page base, page layout and the theme's toolbar and search box.
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.ViewComponents;

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.RazorPages
{
    /// <summary>
    /// The base adds nothing to PageModel here, unlike the framework's, which supplies services
    /// such as localization and the current user.
    /// </summary>
    public abstract class VcpPageModel : PageModel
    {
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Layout
{
    public interface IPageLayout
    {
        ContentLayout Content { get; }
    }

    public class PageLayout : IPageLayout
    {
        public ContentLayout Content { get; } = new();
    }

    public class ContentLayout
    {
        public string Title { get; set; }

        public List<string> BreadCrumb { get; } = new();

        public string MenuItemName { get; set; }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Theme.Shared.Pages.Shared.Components.VcpPageToolbar
{
    // No toolbar contributors exist here, so the toolbar is empty.
    public class VcpPageToolbarViewComponent : ViewComponent
    {
        public IViewComponentResult Invoke(string pageName)
        {
            var toolbar = new TagBuilder("div");
            toolbar.AddCssClass("vcp-page-toolbar");
            toolbar.Attributes["data-page-name"] = pageName;
            return new HtmlContentViewComponentResult(toolbar);
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Theme.Shared.Pages.Shared.Components.VcpPageSearchBox
{
    public class VcpPageSearchBoxViewComponent : ViewComponent
    {
        public IViewComponentResult Invoke()
        {
            var input = new TagBuilder("input") { TagRenderMode = TagRenderMode.SelfClosing };
            input.AddCssClass("form-control page-search-filter-text");
            input.Attributes["type"] = "search";
            input.Attributes["placeholder"] = "Search";
            return new HtmlContentViewComponentResult(input);
        }
    }
}
