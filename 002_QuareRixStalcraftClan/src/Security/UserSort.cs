/*
 * Sort orders for user lists by first login date, with display labels and query string tokens.
 */
using System.ComponentModel;

namespace QuareRix.StalcraftClan.Security;

public enum UserSort
{
    [DisplayName("First Login Date (Descending)"), QueryStringValue("firstLoginDesc")]
    FirstLoginDateDesc,
    [DisplayName("First Login Date (Ascending)"), QueryStringValue("firstLoginAsc")]
    FirstLoginDateAsc
}
