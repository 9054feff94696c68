/*
 * Code-behind that gives one selectable item a required ClanRecruitment state to render.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.UI.Clans;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

using QuareRix.StalcraftClan.Clans;

public partial class ClanRecruitmentMudSelectItem : ComponentBase
{
	[Parameter, EditorRequired]
	public ClanRecruitment RecruitmentState { get; set; }
}
