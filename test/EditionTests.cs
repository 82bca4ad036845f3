/*
 * Integration tests that drive the edition pages and the edition list API through SaasFactory, one
 * instance of which IClassFixture shares across the class. Because that instance and its data are
 * shared, each test must pass whatever the others have already saved. The stale-stamp test
 * therefore posts stamp "0", which no save produces, and the list test counts editions instead of
 * naming them. Responses are checked as raw HTML strings and JSON elements.
 */
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Xunit;

namespace Ixtetor.Saas.Host.Tests
{
    public class EditionTests : IClassFixture<SaasFactory>
    {
        private static readonly string StandardUrl = "/Saas/Host/Editions/EditModal?id=" + SaasFactory.StandardId;

        private readonly SaasFactory _factory;

        public EditionTests(SaasFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// The API answers with an items array in camelCase; the filter is appended to the query
        /// without escaping, which the plain words used here allow.
        /// </summary>
        private async Task<JsonElement[]> GetEditionsAsync(string filter)
        {
            var result = await _factory.CreateClient().GetFromJsonAsync<JsonElement>("/api/saas/editions?filter=" + filter);
            return result.GetProperty("items").EnumerateArray().ToArray();
        }

        [Fact]
        public async Task EditionsPage_ShowsTheLayoutSearchBoxAndScripts()
        {
            var html = await _factory.CreateClient().GetStringAsync("/Saas/Host/Editions");

            Assert.Contains("<title>Editions</title>", html);
            Assert.Contains("<nav class=\"breadcrumb\">Saas</nav>\n    <h1>Editions</h1>", html);
            Assert.Contains("page-search-filter-text", html);
            // The three scripts must appear in this order, with only whitespace between them.
            Assert.Matches("saas-proxy.js\"></script>\\s*<script src=\"/Pages/FeatureManagement/feature-management-modal.js\"></script>\\s*<script src=\"/Pages/Saas/Host/Editions/Index.js\"></script>", html);
        }

        [Fact]
        public async Task EditionsPage_IsForbiddenWithoutThePermission()
        {
            // Granting only Saas.Other leaves Saas.Editions ungranted, so the test expects 403
            // instead of the page.
            using var factory = _factory.WithWebHostBuilder(b => b.UseSetting("Permissions:Granted:0", "Saas.Other"));

            var response = await factory.CreateClient().GetAsync("/Saas/Host/Editions");

            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        }

        [Fact]
        public async Task EditDialog_ShowsTheEditionAndSavesIt()
        {
            // Uses Premium so that saving it does not change the Standard stamp that other tests
            // post.
            var url = "/Saas/Host/Editions/EditModal?id=" + SaasFactory.PremiumId;
            var html = await _factory.CreateClient().GetStringAsync(url);
            // Stamp "1" is the seeded value, which holds because no other test in the class saves
            // Premium.
            var response = await _factory.PostDialogAsync(url, new()
            {
                ["Edition.Id"] = SaasFactory.PremiumId.ToString(),
                ["Edition.ConcurrencyStamp"] = "1",
                ["Edition.DisplayName"] = "Platinum",
                ["Edition.PlanId"] = "5e0c1d9a-7f2b-4a8e-b1c3-2d4e6f8a0b12"
            });

            // The hidden Id carries a required rule because Guid is not nullable.
            Assert.Contains($"type=\"hidden\" data-val=\"true\" data-val-required=\"The Id field is required.\" id=\"Edition_Id\" name=\"Edition.Id\" value=\"{SaasFactory.PremiumId}\"", html);
            Assert.Contains("<input type=\"hidden\" id=\"Edition_ConcurrencyStamp\" name=\"Edition.ConcurrencyStamp\" value=\"1\" />", html);
            Assert.Contains("value=\"Premium\" id=\"Edition_DisplayName\"", html);
            // Expects the empty option first, then the PlanStore plans in the order Monthly,
            // Yearly.
            Assert.Matches("<option value=\"\">-</option>\\s*<option value=\"[^\"]+\">Monthly</option><option value=\"[^\"]+\">Yearly</option>", html);
            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            // Reading back through the list API shows that both the rename and the plan were
            // saved.
            Assert.Equal("5e0c1d9a-7f2b-4a8e-b1c3-2d4e6f8a0b12", Assert.Single(await GetEditionsAsync("platinum")).GetProperty("planId").GetString());
        }

        [Fact]
        public async Task EditDialog_SavesAndShowsAgainTheExtensionProperties()
        {
            // Stamp "1" stays valid for Standard because the other test's posts are refused and
            // never save it.
            var response = await _factory.PostDialogAsync(StandardUrl, new()
            {
                ["Edition.Id"] = SaasFactory.StandardId.ToString(),
                ["Edition.ConcurrencyStamp"] = "1",
                ["Edition.DisplayName"] = "Standard",
                ["Edition.ExtraProperties[BillingDay]"] = "Friday",
                ["Edition.ExtraProperties[Partner]"] = "p1",
                ["Edition.ExtraProperties[Partner_Text]"] = "Partner one",
                ["Edition.ExtraProperties[Seats]"] = "12"
            });
            var html = await _factory.CreateClient().GetStringAsync(StandardUrl);

            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            // Each extension property must render again with its stored value, and the lookup's
            // text must label the selected option; Partner_Text must not appear as a field of its
            // own.
            Assert.Contains("<option selected=\"selected\" value=\"Friday\">", html);
            Assert.Contains("<option selected=\"selected\" value=\"p1\">Partner one</option></select>", html);
            Assert.Contains("<input type=\"number\" value=\"12\"", html);
            Assert.DoesNotContain("Partner_Text", html);
        }

        // Both are refused whether or not the test above has saved the edition first.
        [Fact]
        public async Task EditDialog_RefusesAStaleStampAndAnEmptyName()
        {
            // "0" never matches, since saves issue 32-character hex stamps and the seed is "1".
            var stale = await _factory.PostDialogAsync(StandardUrl, new()
            {
                ["Edition.Id"] = SaasFactory.StandardId.ToString(),
                ["Edition.ConcurrencyStamp"] = "0",
                ["Edition.DisplayName"] = "Changed"
            });
            // Without DisplayName this fails validation, so the posted Seats value of 99 must not
            // be stored, as checked below.
            var empty = await _factory.PostDialogAsync(StandardUrl, new()
            {
                ["Edition.Id"] = SaasFactory.StandardId.ToString(),
                ["Edition.ConcurrencyStamp"] = "1",
                ["Edition.ExtraProperties[Seats]"] = "99"
            });

            Assert.Equal(HttpStatusCode.Conflict, stale.StatusCode);
            Assert.Equal("The Edition name field is required.", await empty.Content.ReadAsStringAsync());
            Assert.DoesNotContain("value=\"99\"", await _factory.CreateClient().GetStringAsync(StandardUrl));
            // Still exactly one Standard, since neither refused post renamed it.
            Assert.Single(await GetEditionsAsync("Standard"));
        }

        [Fact]
        public async Task ListApi_FiltersByNameInAnyCaseAndOrdersByName()
        {
            // An empty filter returns every edition.
            var all = (await GetEditionsAsync("")).Select(e => e.GetProperty("displayName").GetString()).ToArray();

            Assert.Equal(2, all.Length);
            // The names come back already sorted, whether the second edition is still Premium or
            // has been renamed Platinum.
            Assert.Equal(all.Order(), all);
            // Upper-case part of a name still matches, and only Standard contains it.
            Assert.Equal(SaasFactory.StandardId, Assert.Single(await GetEditionsAsync("TANDAR")).GetProperty("id").GetGuid());
        }
    }
}
