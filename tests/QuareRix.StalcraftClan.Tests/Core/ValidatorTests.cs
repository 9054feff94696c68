using QuareRix.StalcraftClan.Clans;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

public class ValidatorTests
{
    [Theory]
    [InlineData("ABCD", true)]
    [InlineData(" АБВГ ", true)]
    [InlineData("AB1D", false)]
    [InlineData("ABC", false)]
    [InlineData(null, false)]
    public void ClanTag(string tag, bool valid) => Assert.Equal(valid, ClanTagValidator.IsTagValid(tag));
}
