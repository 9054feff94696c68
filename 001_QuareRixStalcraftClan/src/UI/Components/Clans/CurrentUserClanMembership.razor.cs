/*
 * Renders two text lines about the signed-in user's membership in a given clan: when they first
 * joined, and a comma-separated list of their characters in that clan, each linked and followed by
 * its rank. Nothing is drawn when no clan ID is set, no user is signed in, or the user is not in
 * the clan. OnParametersSet copies incoming parameters into private fields and marks the component
 * dirty when any of them changed. ShouldRender consumes that flag, so after the first render the
 * component re-renders only after a parameter change.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans
{
	public class CurrentUserClanMembership : ComponentBase
	{
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
		private ITypedAuthorizationService AuthService { get; set; }

		[Parameter, EditorRequired]
		public Guid? ClanID { get; init; }
		[Parameter, EditorRequired]
		public StalcraftRegion Region { get; init; }
		[Parameter]
		public Typo Typo { get; init; } = Typo.body2;
		[Parameter]
		public string Class { get; init; }

		/// <summary>
		/// Last seen parameter values, compared against incoming ones in OnParametersSet; rendering
		/// reads these fields rather than the parameters.
		/// </summary>
		private Guid? _clanID;
		private StalcraftRegion _region;
		private Typo _typo;
		private string _class;

		/// <summary>
		/// Set by any parameter change and cleared by ShouldRender.
		/// </summary>
		private bool _dirty;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (!_clanID.HasValue)
				return;

			IUser user = UserContext.CurrentUser;
			if (user == null || !user.IsInClan(_clanID.Value))
				return;

			builder.OpenComponent<MudText>(0);
			builder.AddComponentParameter(1, "Typo", _typo);
			builder.AddComponentParameter(2, "Class", _class);
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder =>
			{
				childBuilder.AddMarkupContent(4, "<b>Member since: </b>\n        ");
				childBuilder.OpenComponent<InlineTimestamp>(5);
				// The join time comes from the current user's first membership entry for this
				// clan.
				childBuilder.AddComponentParameter(6, "Timestamp", UserContext.CurrentUser.GetFirstClanMembership(_clanID.Value).JoinTime);
				childBuilder.AddComponentParameter(7, "Format", TimestampFormat.LongDate);
				childBuilder.AddComponentParameter(8, "DisableHighlight", true);
				childBuilder.AddComponentParameter(9, "EnableTooltip", true);
				childBuilder.AddComponentParameter(10, "TooltipFormat", TimestampFormat.LongDateTime);
				childBuilder.CloseComponent();
			}));
			builder.CloseComponent();
			builder.AddMarkupContent(11, "\n    ");
			builder.OpenComponent<MudText>(12);
			builder.AddComponentParameter(13, "Typo", _typo);
			builder.AddComponentParameter(14, "Class", _class);
			builder.AddAttribute(15, "ChildContent", (RenderFragment)(childBuilder =>
			{
				childBuilder.AddMarkupContent(16, "<b>Your characters: </b>\n        ");
				childBuilder.OpenElement(17, "text");
				childBuilder.AddContent(18, RenderClanMemberships());
				childBuilder.CloseElement();
			}));
			builder.CloseComponent();
		}

		protected override void OnParametersSet()
		{
			base.OnParametersSet();

			// Each parameter is compared on its own, so a change to any single one triggers a
			// render; for example, changing only Class from null to "mt-2" marks the component
			// dirty.
			if (_clanID != ClanID)
			{
				_clanID = ClanID;
				MarkDirty();
			}
			if (_region != Region)
			{
				_region = Region;
				MarkDirty();
			}
			if (_typo != Typo)
			{
				_typo = Typo;
				MarkDirty();
			}
			if (_class != Class)
			{
				_class = Class;
				MarkDirty();
			}
		}

		protected override bool ShouldRender()
		{
			// Returns the flag and resets it, so one change allows one render, and parent
			// re-renders with equal parameters are skipped.
			bool result = _dirty;
			_dirty = false;
			return result;
		}

		private void MarkDirty()
			=> _dirty = true;

		private RenderFragment RenderClanMemberships()
		{
			// Sorted by rank, then by character name, and materialized once so the fragment
			// indexes a fixed array.
			var memberships = UserContext.CurrentUser.GetClanMemberships(_clanID.Value)
				.OrderBy(m => m.Rank)
				.ThenBy(m => m.CharacterName)
				.ToArray();
			// Lets the loop omit the separator after the final entry; with no memberships this is
			// -1 and nothing is drawn.
			int lastIndex = memberships.Length - 1;

			return (__builder) =>
			{
				for (int i = 0; i <= lastIndex; ++i)
				{
					// Copies the loop variable, because the link's child fragment runs later and
					// would otherwise see the final value of i.
					int index = i;
					__builder.OpenComponent<MudLink>(19);
					__builder.AddComponentParameter(20, "Color", Color.Info);
					__builder.AddComponentParameter(21, "Typo", Typo.inherit);
					__builder.AddComponentParameter(22, "Href", LinkBuilder.GetCharacterLink(_region, memberships[index].CharacterName, false));
					__builder.AddAttribute(23, "ChildContent", (RenderFragment)(linkBuilder =>
					{
						linkBuilder.AddContent(24, memberships[index].CharacterName);
					}));
					__builder.SetKey(index);
					__builder.CloseComponent();
					__builder.AddContent(25, " (");
					__builder.AddContent(26, memberships[index].Rank.GetDisplayName());
					__builder.AddContent(27, ")");
					// Three characters give "A (r), B (r), C (r)", with a comma only between
					// entries.
					if (index != lastIndex)
					{
						__builder.AddContent(28, ", ");
					}
				}
			};
		}
	}
}
