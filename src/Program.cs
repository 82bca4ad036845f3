/*
 * Configures and runs the host: Razor Pages with data-annotation texts localized from
 * SaasResource, a SQLite SaasDbContext on the Default connection string, and the Vcp services.
 * Before serving, it creates the database schema if absent, which also inserts the seeded
 * editions. Two minimal-API endpoints serve the filtered edition list and a connection-string
 * check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Ixtetor.Saas;
using Ixtetor.Saas.Localization;
using Ixtetor.Vcp;

var builder = WebApplication.CreateBuilder(args);
// Serves the framework stand-in's vcp.js in every environment.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddLocalization();
builder.Services.AddRazorPages()
    .AddViewLocalization()
    .AddDataAnnotationsLocalization(options => options.DataAnnotationLocalizerProvider = (_, factory) => factory.Create(typeof(SaasResource)));
builder.Services.AddDbContext<SaasDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("Default")));
builder.Services.AddVcp();

var app = builder.Build();
// The context is registered as scoped, so it is resolved in a scope here. EnsureCreated leaves an
// existing database untouched, so later model changes are not applied to it.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<SaasDbContext>().Database.EnsureCreated();
}

app.UseStaticFiles();
app.MapRazorPages();

// An empty filter returns every edition. Both sides are lower-cased, so "TANDAR" finds Standard.
// The anonymous result serializes as an items array of id, displayName and planId.
app.MapGet("/api/saas/editions", async (string filter, SaasDbContext dbContext) => new
{
    Items = await dbContext.Editions
        .Where(e => string.IsNullOrEmpty(filter) || e.DisplayName.ToLower().Contains(filter.ToLower()))
        .OrderBy(e => e.DisplayName)
        .Select(e => new { e.Id, e.DisplayName, e.PlanId })
        .ToListAsync()
});

// Answers whether a connection opens with the given string on the provider the program uses.
app.MapGet("/api/saas/tenants/check-connection-string", async (string connectionString) =>
{
    try
    {
        // A string the parser rejects throws inside the try and gives false as well. With SQLite's
        // default mode, a path to a missing file is created and counts as success.
        await using var connection = new SqliteConnection(connectionString);
        await connection.OpenAsync();
        return true;
    }
    catch (Exception)
    {
        return false;
    }
});

app.Run();
