// Stand-in for the framework's module start-up: registers the stand-ins of this folder.
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Ixtetor.Payment.Plans;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.Layout;
using Ixtetor.Vcp.Authorization;
using Ixtetor.Vcp.Data;
using Ixtetor.Vcp.Identity;

namespace Ixtetor.Vcp
{
    public static class VcpServiceCollectionExtensions
    {
        public static IServiceCollection AddVcp(this IServiceCollection services)
        {
            services.AddScoped<IPageLayout, PageLayout>();
            services.AddSingleton<PlanStore>();
            services.AddSingleton<IdentityUserStore>();
            services.Configure<MvcOptions>(options => options.ModelBinderProviders.Insert(0, new ExtraPropertyDictionaryModelBinder()));
            services.AddAuthentication(HostAdminAuthenticationHandler.SchemeName)
                .AddScheme<AuthenticationSchemeOptions, HostAdminAuthenticationHandler>(HostAdminAuthenticationHandler.SchemeName, null);
            services.AddSingleton<IAuthorizationPolicyProvider, PermissionPolicyProvider>();
            return services;
        }
    }
}
