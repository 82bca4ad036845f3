/*
 * Shows the dialog that creates a tenant and, on POST, stores it with its connection strings and
 * then creates its admin user. GET fills the edition combobox from the database, with a leading
 * empty item. It also reads from configuration whether per-tenant connection strings may be
 * managed and which database names may be picked. POST turns the bound TenantInfoModel into a
 * Tenant entity and adds connection strings only when the shared database is not used. It saves,
 * and only after the save asks IdentityUserStore for the admin account, so a save that throws
 * leaves no user created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Form;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.RazorPages;
using Ixtetor.Vcp.Data;
using Ixtetor.Vcp.Identity;

namespace Ixtetor.Saas.Host.Pages.Saas.Host.Tenants
{
    public class CreateModalModel : VcpPageModel
    {
        private readonly SaasDbContext _dbContext;
        private readonly IConfiguration _configuration;
        private readonly IdentityUserStore _identityUserStore;

        public CreateModalModel(SaasDbContext dbContext, IConfiguration configuration, IdentityUserStore identityUserStore)
        {
            _dbContext = dbContext;
            _configuration = configuration;
            _identityUserStore = identityUserStore;
        }

        [BindProperty]
        public TenantInfoModel Tenant { get; set; }

        public List<SelectListItem> EditionsComboboxItems { get; set; }

        /// <summary>
        /// Read from Saas:EnableTenantBasedConnectionStringManagement; a missing key gives false.
        /// </summary>
        public bool EnableTenantBasedConnectionStringManagement { get; set; }

        public List<SelectListItem> DatabaseSelectListItems { get; set; }

        [Display(Name = "DisplayName:DatabaseName")]
        public string DatabaseName { get; set; }

        public string ConnectionString { get; set; }

        public virtual async Task<IActionResult> OnGetAsync()
        {
            Tenant = new TenantInfoModel();
            // The empty first item lets the form post no edition, which binds EditionId to null.
            EditionsComboboxItems = new List<SelectListItem> { new("", "") };
            // Editions are listed by display name, each with its id as the option value.
            EditionsComboboxItems.AddRange(await _dbContext.Editions.OrderBy(e => e.DisplayName)
                .Select(e => new SelectListItem(e.DisplayName, e.Id.ToString())).ToListAsync());
            EnableTenantBasedConnectionStringManagement = _configuration.GetValue<bool>("Saas:EnableTenantBasedConnectionStringManagement");
            // A missing Saas:DatabaseNames section makes Get return null, so the list falls back
            // to empty; each name serves as both text and value.
            DatabaseSelectListItems = (_configuration.GetSection("Saas:DatabaseNames").Get<string[]>() ?? [])
                .Select(name => new SelectListItem(name, name)).ToList();
            return Page();
        }

        public virtual async Task<IActionResult> OnPostAsync()
        {
            if (!ModelState.IsValid)
            {
                // Validation errors are joined with spaces into a plain-text 400 body, so the
                // dialog can show them as one message.
                return BadRequest(string.Join(" ", ModelState.Values.SelectMany(v => v.Errors).Select(e => e.ErrorMessage)));
            }

            // Every post creates a new row with a fresh id; the bound extension properties are
            // stored as posted.
            var tenant = new Ixtetor.Saas.Tenant
            {
                Id = Guid.NewGuid(),
                Name = Tenant.Name,
                EditionId = Tenant.EditionId,
                ActivationState = Tenant.ActivationState,
                ActivationEndDate = Tenant.ActivationEndDate,
                ExtraProperties = Tenant.ExtraProperties
            };
            // With the shared database, which is the default, no connection strings are stored at
            // all, even if the form posted some.
            if (!Tenant.UseSharedDatabase)
            {
                // The owned key is (TenantId, Name), so a posted database row named Default, or
                // two rows with one name, make the save fail.
                tenant.ConnectionStrings.Add(new TenantConnectionString { Name = "Default", Value = Tenant.ConnectionStrings.Default });
                if (Tenant.UseSpecificDatabase)
                {
                    // Per-database rows are kept only when UseSpecificDatabase is also ticked;
                    // otherwise they are dropped.
                    tenant.ConnectionStrings.AddRange(Tenant.ConnectionStrings.Databases);
                }
            }
            _dbContext.Tenants.Add(tenant);
            await _dbContext.SaveChangesAsync();
            // Runs after the save so the tenant row exists; if this call fails, the tenant stays
            // saved without an admin.
            await _identityUserStore.CreateTenantAdminAsync(tenant.Id, Tenant.AdminEmailAddress, Tenant.AdminPassword);
            return new NoContentResult();
        }

        /// <summary>
        /// Form model bound under the prefix Tenant; its defaults (Active, shared database) are
        /// what a fresh GET shows.
        /// </summary>
        public class TenantInfoModel : IHasExtraProperties
        {
            [Required]
            [Display(Name = "DisplayName:TenantName")]
            public string Name { get; set; }

            [Display(Name = "DisplayName:Edition")]
            [SelectItems(nameof(EditionsComboboxItems))]
            public Guid? EditionId { get; set; }

            [Required]
            [EmailAddress]
            [Display(Name = "DisplayName:AdminEmailAddress")]
            public string AdminEmailAddress { get; set; }

            /// <summary>
            /// Allows up to 128 characters; no minimum length is set here.
            /// </summary>
            [Required]
            [StringLength(TenantConnectionStringConsts.MaxPasswordLength)]
            [Display(Name = "DisplayName:AdminPassword")]
            public string AdminPassword { get; set; }

            [Display(Name = "DisplayName:ActivationState")]
            public TenantActivationState ActivationState { get; set; } = TenantActivationState.Active;

            /// <summary>
            /// Copied as posted whatever the state; nothing here ties it to ActiveWithLimitedTime.
            /// </summary>
            [Display(Name = "DisplayName:ActivationEndDate")]
            public DateTime? ActivationEndDate { get; set; }

            public ExtraPropertyDictionary ExtraProperties { get; set; } = new();

            [Display(Name = "DisplayName:UseSharedDatabase")]
            public bool UseSharedDatabase { get; set; } = true;

            /// <summary>
            /// Read only when UseSharedDatabase is false.
            /// </summary>
            public ConnectionStringsModel ConnectionStrings { get; set; } = new();

            [Display(Name = "DisplayName:UseSpecificDatabase")]
            public bool UseSpecificDatabase { get; set; }
        }

        /// <summary>
        /// Default is stored under the name Default, and the rows in Databases are stored under
        /// their own names.
        /// </summary>
        public class ConnectionStringsModel
        {
            [Display(Name = "DisplayName:DefaultConnectionString")]
            public string Default { get; set; }

            /// <summary>
            /// The per-database rows that the dialog's script adds to the form.
            /// </summary>
            public List<TenantConnectionString> Databases { get; set; } = new();
        }
    }
}
