/*
 * Recruitment states as bit flags, each with a display name, a description and its query string
 * value, so a filter can select several states at once.
 */
using System.ComponentModel;

namespace QuareRix.StalcraftClan.Clans;

[Flags]
public enum ClanRecruitment
{
    [DisplayName("Not Specified"), DescriptionText("We have no information whether this clan is currently recruiting. :("), QueryStringValue("unknown")]
    Unknown = 1 << 0,
    [DisplayName("Recruitment Closed"), DescriptionText("Recruitment closed."), QueryStringValue("closed")]
    Closed = 1 << 1,
    [DisplayName("Invite Only"), DescriptionText("This clan is invite-only."), QueryStringValue("inviteOnly")]
    InviteOnly = 1 << 2,
    [DisplayName("Actively Recruiting"), DescriptionText("This clan is actively recruiting!"), QueryStringValue("active")]
    Active = 1 << 3,
    /// <summary>
    /// Any sets all four bits, giving 15.
    /// </summary>
    Any = Unknown | Closed | InviteOnly | Active
}
