/*
 * States a tenant can be created in; new tenants default to Active.
 */
namespace Ixtetor.Saas
{
    public enum TenantActivationState
    {
        Active,
        ActiveWithLimitedTime,
        Passive
    }
}
