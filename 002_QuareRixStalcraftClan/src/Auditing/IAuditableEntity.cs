/*
 * Marks entities that record who last modified them and when.
 */
using System;

namespace QuareRix.StalcraftClan.Auditing
{
    public interface IAuditableEntity
    {
        Guid? ModifiedByID { get; set; }
        DateTime? ModifiedTimestamp { get; set; }
    }
}
