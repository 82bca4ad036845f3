// Stand-ins for the payment and identity modules (billing and sign-in are not rebuilt).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace Ixtetor.Payment.Plans
{
    // The payment plans, as listed in configuration under Payment:Plans.
    public class PlanStore
    {
        public PlanStore(IConfiguration configuration)
        {
            Plans = configuration.GetSection("Payment:Plans").Get<List<Plan>>() ?? [];
        }

        public List<Plan> Plans { get; }
    }

    public class Plan
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}

namespace Ixtetor.Vcp.Identity
{
    // Keeps, in memory, the admin user each new tenant is created with.
    public class IdentityUserStore
    {
        public ConcurrentQueue<IdentityUser> Users { get; } = new();

        public Task CreateTenantAdminAsync(Guid tenantId, string email, string password)
        {
            Users.Enqueue(new IdentityUser(tenantId, email, password));
            return Task.CompletedTask;
        }
    }

    public record IdentityUser(Guid TenantId, string Email, string Password);
}
