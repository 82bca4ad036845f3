/*
 * Stored edition row; the edit dialog replaces ConcurrencyStamp on every save.
 */
using System;
using Ixtetor.Vcp.Data;

namespace Ixtetor.Saas
{
    public class Edition
    {
        public Guid Id { get; set; }

        public string DisplayName { get; set; }

        public Guid? PlanId { get; set; }

        public string ConcurrencyStamp { get; set; }

        public ExtraPropertyDictionary ExtraProperties { get; set; } = new();
    }
}
