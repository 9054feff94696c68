/*
 * A rule with an enabled switch and its list of conditions.
 */
namespace QuareRix.StalcraftClan.Security.RequestMatching;

public interface IRequestMatchRule : IRequestMatchable
{
    bool IsEnabled { get; }
    IEnumerable<IRequestMatchCondition> Conditions { get; }
}
