/*
 * Chooses whether the first label, the last label, or both are included.
 */
namespace QuareRix.StalcraftClan.UI.Utilities
{
    public enum LabelSkipMode
    {
        IncludeFirst = 0,
        IncludeLast = 1,
        IncludeFirstAndLast = 2
    }
}
