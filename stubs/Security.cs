// Stand-in for sign-in and permissions (not rebuilt): every request is the host's admin, who
// holds the permissions listed in configuration under Permissions:Granted.
using System.Linq;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Ixtetor.Vcp.Authorization
{
    public class HostAdminAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
        : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
    {
        public const string SchemeName = "HostAdmin";

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var permissions = configuration.GetSection("Permissions:Granted").Get<string[]>() ?? [];
            var identity = new ClaimsIdentity(permissions.Select(p => new Claim("Permission", p)), SchemeName);
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName)));
        }
    }

    // A policy named after a permission requires that permission.
    public class PermissionPolicyProvider(IOptions<AuthorizationOptions> options) : DefaultAuthorizationPolicyProvider(options)
    {
        public override async Task<AuthorizationPolicy> GetPolicyAsync(string policyName)
        {
            // The base provider returns null for an unregistered name; here such a name instead
            // becomes a requirement for a Permission claim with that exact value.
            return await base.GetPolicyAsync(policyName) ?? new AuthorizationPolicyBuilder().RequireClaim("Permission", policyName).Build();
        }
    }
}
