/*
 * Permission names are built from the group name, so Editions.Default is "Saas.Editions".
 */
namespace Ixtetor.Saas
{
    public static class SaasHostPermissions
    {
        public const string GroupName = "Saas";

        public static class Editions
        {
            public const string Default = GroupName + ".Editions";
        }
    }
}
