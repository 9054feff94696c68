using MudBlazor;

namespace QuareRix.StalcraftClan.UI;

/// <summary>
/// Icons the app's pages use by meaning, as SVG markup for MudIcon and breadcrumb items.
/// </summary>
public static class AppIcons
{
    public const string Home = Icons.Material.Filled.Home;
    public const string FAQQuestionMark = Icons.Material.Filled.QuestionMark;
    public const string Switch = Icons.Material.Filled.SwapHoriz;
    public const string Close = Icons.Material.Filled.Close;
}
