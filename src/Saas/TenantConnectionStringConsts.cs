/*
 * Length limit applied to the tenant admin password in the create dialog.
 */
namespace Ixtetor.Saas
{
    public static class TenantConnectionStringConsts
    {
        public const int MaxPasswordLength = 128;
    }
}
