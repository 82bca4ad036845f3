/*
 * EF Core context for editions and tenants. Both keep their extension properties in a JSON string
 * column. Tenant connection strings are an owned collection keyed by tenant and name, and two
 * editions are seeded.
 */
using System;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Ixtetor.Vcp.Data;

namespace Ixtetor.Saas
{
    public class SaasDbContext : DbContext
    {
        public SaasDbContext(DbContextOptions<SaasDbContext> options)
            : base(options)
        {
        }

        public DbSet<Edition> Editions => Set<Edition>();

        public DbSet<Tenant> Tenants => Set<Tenant>();

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Extra properties are kept as JSON; a change is saved when a new dictionary is assigned.
            foreach (var type in new[] { typeof(Edition), typeof(Tenant) })
            {
                // Null options means System.Text.Json defaults; the casts select the overloads
                // that take JsonSerializerOptions.
                modelBuilder.Entity(type).Property<ExtraPropertyDictionary>(nameof(Edition.ExtraProperties)).HasConversion(
                    v => JsonSerializer.Serialize(v, (JsonSerializerOptions)null),
                    v => JsonSerializer.Deserialize<ExtraPropertyDictionary>(v, (JsonSerializerOptions)null));
            }
            // Owned rows have no key of their own, so the shadow TenantId plus Name forms the key:
            // a tenant cannot hold two strings with one name.
            modelBuilder.Entity<Tenant>().OwnsMany(t => t.ConnectionStrings, b => b.HasKey("TenantId", nameof(TenantConnectionString.Name)));
            // EnsureCreated inserts these rows; seed data needs fixed ids, and stamp "1" is what a
            // first edit must post.
            modelBuilder.Entity<Edition>().HasData(
                new Edition { Id = new Guid("0d3a4f3e-5b1c-4c47-9a55-6f1e2b7c8d01"), DisplayName = "Standard", ConcurrencyStamp = "1" },
                new Edition { Id = new Guid("0d3a4f3e-5b1c-4c47-9a55-6f1e2b7c8d02"), DisplayName = "Premium", ConcurrencyStamp = "1" });
        }
    }
}
