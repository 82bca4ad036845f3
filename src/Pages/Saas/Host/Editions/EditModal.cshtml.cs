/*
 * Loads one edition into a dialog form on GET and, on POST, writes the posted name, plan and
 * extension properties back to the same row. GET copies the stored entity into the bound
 * EditionInfoModel and fills Plans from PlanStore for the plan select. POST reads that model back
 * and refuses invalid input, a missing row, or a concurrency stamp that no longer matches. Only
 * then does it save and issue a fresh stamp, so the stamp sent with the form ties each POST to the
 * state its GET showed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.Hosting;
using Ixtetor.Payment.Plans;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Form;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.RazorPages;
using Ixtetor.Vcp.Data;

// The edit page exists only in its compiled form (AspNetCoreGeneratedDocument); this routes it.
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Pages_Saas_Host_Editions_EditModal), "mvc.1.0.razor-page", "/Pages/Saas/Host/Editions/EditModal.cshtml")]

namespace Ixtetor.Saas.Host.Pages.Saas.Host.Editions
{
    public class EditModalModel : VcpPageModel
    {
        private readonly SaasDbContext _dbContext;
        private readonly PlanStore _planStore;

        public EditModalModel(SaasDbContext dbContext, PlanStore planStore)
        {
            _dbContext = dbContext;
            _planStore = planStore;
        }

        [BindProperty]
        public EditionInfoModel Edition { get; set; }

        public List<SelectListItem> Plans { get; set; }

        /// <summary>
        /// Returns 404 when no edition has the id; otherwise the page renders with the stored stamp
        /// carried in a hidden field.
        /// </summary>
        public virtual async Task<IActionResult> OnGetAsync(Guid id)
        {
            var edition = await _dbContext.Editions.FindAsync(id);
            if (edition == null)
            {
                return NotFound();
            }

            Edition = new EditionInfoModel
            {
                Id = edition.Id,
                ConcurrencyStamp = edition.ConcurrencyStamp,
                DisplayName = edition.DisplayName,
                PlanId = edition.PlanId,
                ExtraProperties = edition.ExtraProperties
            };
            // Plans is filled only here, because every POST outcome is a status result and never
            // the page, so a failed POST needs no list.
            Plans = _planStore.Plans.Select(p => new SelectListItem(p.Name, p.Id.ToString())).ToList();
            return Page();
        }

        public virtual async Task<IActionResult> OnPostAsync()
        {
            if (!ModelState.IsValid)
            {
                // All model errors are joined with spaces into a plain-text 400 body; a post
                // without DisplayName, for example, gives only the Required message.
                return BadRequest(string.Join(" ", ModelState.Values.SelectMany(v => v.Errors).Select(e => e.ErrorMessage)));
            }

            var edition = await _dbContext.Editions.FindAsync(Edition.Id);
            if (edition == null)
            {
                return NotFound();
            }
            // A row saved by another POST since this dialog's GET carries a newer stamp, so this
            // request gets 409 and nothing is written.
            if (edition.ConcurrencyStamp != Edition.ConcurrencyStamp)
            {
                return new ConflictObjectResult("The edition has been changed by someone else since this dialog was opened.");
            }

            edition.DisplayName = Edition.DisplayName;
            edition.PlanId = Edition.PlanId;
            // The posted extension properties replace the stored ones of the same name.
            foreach (var property in edition.ExtraProperties)
            {
                // TryAdd only adds keys the form did not post. For example, stored {Seats:12,
                // Partner:p1} and posted {Seats:20} end as {Seats:20, Partner:p1}.
                Edition.ExtraProperties.TryAdd(property.Key, property.Value);
            }
            // The tracked property gets a different dictionary instance here, which is what lets
            // the change reach the JSON column.
            edition.ExtraProperties = Edition.ExtraProperties;
            // A new stamp on every save makes any other dialog still open on this edition stale.
            edition.ConcurrencyStamp = Guid.NewGuid().ToString("N");
            await _dbContext.SaveChangesAsync();
            return new NoContentResult();
        }

        /// <summary>
        /// Form model bound under the prefix Edition; Id and ConcurrencyStamp must come back
        /// unchanged for the POST to find and match the row.
        /// </summary>
        public class EditionInfoModel : IHasExtraProperties
        {
            [HiddenInput]
            public Guid Id { get; set; }

            [HiddenInput]
            public string ConcurrencyStamp { get; set; }

            [Required]
            [Display(Name = "EditionName")]
            public string DisplayName { get; set; }

            /// <summary>
            /// Null means the edition has no plan; the options are read from the page model's Plans
            /// property.
            /// </summary>
            [Display(Name = "DisplayName:Plan")]
            [SelectItems(nameof(Plans))]
            public Guid? PlanId { get; set; }

            public ExtraPropertyDictionary ExtraProperties { get; set; } = new();
        }
    }
}
