/*
 * Serves the host editions page to users holding the editions default permission, binding edition
 * names from GET request values and rendering the page without loading any data itself.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.RazorPages;

namespace Ixtetor.Saas.Host.Pages.Saas.Host.Editions
{
    [Authorize(SaasHostPermissions.Editions.Default)]
    public class IndexModel : VcpPageModel
    {
        /// <summary>
        /// Still bound on GET alongside EditionName, so either request value gets populated.
        /// </summary>
        [Obsolete("Use EditionName property instead.")]
        [BindProperty(SupportsGet = true)]
        public string Name { get; set; }

        [BindProperty(SupportsGet = true)]
        public string EditionName { get; set; }

        public virtual Task<IActionResult> OnGetAsync()
        {
            // No awaited work happens here; Task.FromResult fits the page result to the virtual
            // async handler signature.
            return Task.FromResult<IActionResult>(Page());
        }
    }
}
