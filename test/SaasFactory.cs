/*
 * Runs the program in-process for tests against its own SQLite file in the temp folder. The static
 * constructor registers extension properties on the edition and tenant dialog models before any
 * factory exists. ConfigureWebHost points the Default connection string at that file, and Dispose
 * removes it again. PostDialogAsync makes the GET-then-POST round trip that the
 * antiforgery-protected dialogs require.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Ixtetor.Saas.Host.Pages.Saas.Host.Editions;
using Ixtetor.Saas.Host.Pages.Saas.Host.Tenants;
using Ixtetor.Vcp.ObjectExtending;

namespace Ixtetor.Saas.Host.Tests
{
    // The real program on a database file of its own.
    public class SaasFactory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// Fixed ids the tests can refer to; TenantTests posts PremiumId as a tenant's edition and
        /// expects it stored unchanged.
        /// </summary>
        public static readonly Guid StandardId = new("0d3a4f3e-5b1c-4c47-9a55-6f1e2b7c8d01");
        public static readonly Guid PremiumId = new("0d3a4f3e-5b1c-4c47-9a55-6f1e2b7c8d02");

        // As a host application would: an enum, a lookup (with its _Text companion) and a plain property.
        static SaasFactory()
        {
            // A static constructor runs once per process, so the properties are added only once
            // even when a test builds an extra factory.
            Declare<EditModalModel.EditionInfoModel>();
            Declare<CreateModalModel.TenantInfoModel>();
        }

        private static void Declare<T>()
        {
            // The property types decide how the dialog renders them: a select for the enum, a
            // lookup for Partner and a number input for Seats.
            ObjectExtensionManager.Instance.AddProperty<T>(typeof(DayOfWeek), "BillingDay");
            var partner = ObjectExtensionManager.Instance.AddProperty<T>(typeof(string), "Partner");
            partner.Lookup.Url = "/api/saas/editions";
            partner.Lookup.DisplayPropertyName = "displayName";
            ObjectExtensionManager.Instance.AddProperty<T>(typeof(string), "Partner_Text");
            ObjectExtensionManager.Instance.AddProperty<T>(typeof(int), "Seats");
        }

        /// <summary>
        /// A new GUID per instance, so every factory, including extra ones created inside a test,
        /// gets a separate database file.
        /// </summary>
        private readonly string _databasePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:Default", "Data Source=" + _databasePath);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Pooled connections can keep the file open, so the pools are cleared first, or the
            // delete that follows could fail.
            SqliteConnection.ClearAllPools();
            File.Delete(_databasePath);
        }

        // Opens the dialog at url, then posts its form with the dialog's antiforgery token.
        public async Task<HttpResponseMessage> PostDialogAsync(string url, Dictionary<string, string> fields)
        {
            // One client for both requests, so the antiforgery cookie set by the GET goes back
            // with the POST that carries the matching token.
            var client = CreateClient();
            var html = await client.GetStringAsync(url);
            // Group 1 is the hidden input's value attribute. Writing it into fields changes the
            // caller's dictionary and replaces any token the caller already put there.
            fields["__RequestVerificationToken"] = Regex.Match(html, "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)").Groups[1].Value;
            return await client.PostAsync(url, new FormUrlEncodedContent(fields));
        }
    }
}
