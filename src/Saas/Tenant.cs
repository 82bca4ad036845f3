/*
 * Stored tenant row and its named connection strings. The strings are owned by the tenant and
 * saved with it; the create dialog leaves the list empty for tenants on the shared database.
 */
using System;
using System.Collections.Generic;
using Ixtetor.Vcp.Data;

namespace Ixtetor.Saas
{
    public class Tenant
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public Guid? EditionId { get; set; }

        public TenantActivationState ActivationState { get; set; }

        public DateTime? ActivationEndDate { get; set; }

        public ExtraPropertyDictionary ExtraProperties { get; set; } = new();

        public List<TenantConnectionString> ConnectionStrings { get; set; } = new();
    }

    public class TenantConnectionString
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
