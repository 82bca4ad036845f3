/*
 * Drives the tenant create dialog through HTTP, checks the status code, then reads what was stored
 * through a fresh scope's SaasDbContext and the identity user store. Most tests share one
 * SaasFactory and its database. A test that deletes data builds its own factory, and one that
 * changes a setting uses a WithWebHostBuilder variant, so the shared state stays untouched. The
 * last test calls the connection string check endpoint directly.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Ixtetor.Vcp.Identity;
using Xunit;

namespace Ixtetor.Saas.Host.Tests
{
    /// <summary>
    /// The fixture is shared by every test in the class, so each test uses its own tenant name to
    /// find only its rows.
    /// </summary>
    public class TenantTests : IClassFixture<SaasFactory>
    {
        private const string Url = "/Saas/Host/Tenants/CreateModal";

        private readonly SaasFactory _factory;

        public TenantTests(SaasFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// The DbContext is resolved from a new scope. SingleOrDefault gives null when no tenant
        /// has the name and throws when several do.
        /// </summary>
        private Tenant FindTenant(string name)
        {
            using var scope = _factory.Services.CreateScope();
            return scope.ServiceProvider.GetRequiredService<SaasDbContext>().Tenants.SingleOrDefault(t => t.Name == name);
        }

        [Fact]
        public async Task CreateDialog_CreatesTheTenantWithItsConnectionStringsAndAdmin()
        {
            // The keys follow model binding paths. Databases.index = "7" tells the binder which
            // index to read, so the entry binds from [7] even though it does not start at 0.
            var response = await _factory.PostDialogAsync(Url, new()
            {
                ["Tenant.Name"] = "acme",
                ["Tenant.EditionId"] = SaasFactory.PremiumId.ToString(),
                ["Tenant.AdminEmailAddress"] = "admin@acme.test",
                ["Tenant.AdminPassword"] = "1q2w3E*",
                ["Tenant.ActivationState"] = "ActiveWithLimitedTime",
                ["Tenant.ActivationEndDate"] = "2027-01-31",
                ["Tenant.UseSharedDatabase"] = "false",
                ["Tenant.ConnectionStrings.Default"] = "Data Source=acme.db",
                ["Tenant.UseSpecificDatabase"] = "true",
                ["Tenant.ConnectionStrings.Databases.index"] = "7",
                ["Tenant.ConnectionStrings.Databases[7].Name"] = "AuditLogging",
                ["Tenant.ConnectionStrings.Databases[7].Value"] = "Data Source=audit.db"
            });

            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            var tenant = FindTenant("acme");
            // The tuple compares edition, activation state and end date in one assertion; the
            // posted "2027-01-31" must come back as midnight of that day.
            Assert.Equal((SaasFactory.PremiumId, TenantActivationState.ActiveWithLimitedTime, new DateTime(2027, 1, 31)),
                (tenant.EditionId.Value, tenant.ActivationState, tenant.ActivationEndDate.Value));
            // Order() makes the check independent of storage order. Both the Default string and
            // the per-database AuditLogging string must be stored.
            Assert.Equal(["AuditLogging=Data Source=audit.db", "Default=Data Source=acme.db"], tenant.ConnectionStrings.Select(c => c.Name + "=" + c.Value).Order());
            // Checks that an admin user exists under the new tenant's id with the posted e-mail
            // and password.
            Assert.Contains(new IdentityUser(tenant.Id, "admin@acme.test", "1q2w3E*"), _factory.Services.GetRequiredService<IdentityUserStore>().Users);
        }

        [Fact]
        public async Task CreateDialog_ShowsAndStoresTheExtensionProperties()
        {
            // The dialog is fetched separately so its rendered fields can be checked apart from
            // the post.
            var html = await _factory.CreateClient().GetStringAsync(Url);
            var response = await _factory.PostDialogAsync(Url, new()
            {
                ["Tenant.Name"] = "extended",
                ["Tenant.AdminEmailAddress"] = "admin@extended.test",
                ["Tenant.AdminPassword"] = "1q2w3E*",
                ["Tenant.ExtraProperties[BillingDay]"] = "Monday",
                ["Tenant.ExtraProperties[Partner]"] = "p1",
                ["Tenant.ExtraProperties[Partner_Text]"] = "Partner one",
                ["Tenant.ExtraProperties[Seats]"] = "3"
            });

            // The enum renders as a select whose first option, Sunday, is preselected, because
            // Sunday is the first member of DayOfWeek.
            Assert.Contains("name=\"Tenant.ExtraProperties[BillingDay]\" class=\"form-select\"><option selected=\"selected\" value=\"Sunday\">", html);
            Assert.Contains("data-api-url=\"/api/saas/editions\"", html);
            Assert.Contains("<input type=\"number\"", html);
            Assert.DoesNotContain("Partner_Text", html);
            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            // Ordinal order is culture-independent. "Partner=p1" sorts before "Partner_Text=…"
            // because '=' (0x3D) is less than '_' (0x5F).
            Assert.Equal(["BillingDay=Monday", "Partner=p1", "Partner_Text=Partner one", "Seats=3"],
                FindTenant("extended").ExtraProperties.Select(p => p.Key + "=" + p.Value).Order(StringComparer.Ordinal));
        }

        [Fact]
        public async Task CreateDialog_RefusesAnInvalidTenantAndCreatesNothing()
        {
            var response = await _factory.PostDialogAsync(Url, new()
            {
                ["Tenant.Name"] = "invalid",
                ["Tenant.AdminEmailAddress"] = "not an e-mail",
                ["Tenant.AdminPassword"] = new string('x', TenantConnectionStringConsts.MaxPasswordLength + 1)
            });

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            var errors = await response.Content.ReadAsStringAsync();
            Assert.Contains("The Admin e-mail address field is not a valid e-mail address.", errors);
            Assert.Contains("maximum length of 128", errors);
            // A refused post must leave no tenant behind.
            Assert.Null(FindTenant("invalid"));
        }

        [Fact]
        public async Task CreateDialog_ShowsTheEditionSelectOnlyWhenAnEditionExists()
        {
            // This test uses its own factory because it deletes every edition. Disposing the
            // factory also deletes its database file.
            using var factory = new SaasFactory();
            var withEditions = await factory.CreateClient().GetStringAsync(Url);
            using (var scope = factory.Services.CreateScope())
            {
                // ExecuteDeleteAsync deletes the rows in the database without loading them.
                await scope.ServiceProvider.GetRequiredService<SaasDbContext>().Editions.ExecuteDeleteAsync();
            }

            // The empty first option allows a tenant without an edition.
            Assert.Contains("name=\"Tenant.EditionId\" class=\"form-select\"><option value=\"\"></option>", withEditions);
            Assert.DoesNotContain("Tenant.EditionId", await factory.CreateClient().GetStringAsync(Url));
        }

        [Fact]
        public async Task CreateDialog_ShowsConnectionStringsOnlyWhenEnabled()
        {
            // Only this derived factory sees the feature as disabled; the shared factory keeps it
            // on.
            using var disabled = _factory.WithWebHostBuilder(b => b.UseSetting("Saas:EnableTenantBasedConnectionStringManagement", "false"));

            // When enabled, the known database names, such as AuditLogging, are offered as
            // options.
            Assert.Contains("<option value=\"AuditLogging\">AuditLogging</option>", await _factory.CreateClient().GetStringAsync(Url));
            Assert.DoesNotContain("Connection strings", await disabled.CreateClient().GetStringAsync(Url));
        }

        [Fact]
        public async Task CheckConnectionString_AnswersWhetherTheConnectionOpens()
        {
            var check = "/api/saas/tenants/check-connection-string?connectionString=";

            // ":memory:" opens a SQLite in-memory database, so it succeeds. A file in a folder
            // that does not exist cannot be opened, so that check returns false.
            Assert.True(await _factory.CreateClient().GetFromJsonAsync<bool>(check + "Data Source=:memory:"));
            Assert.False(await _factory.CreateClient().GetFromJsonAsync<bool>(check + "Data Source=/no/such/folder/x.db"));
        }
    }
}
