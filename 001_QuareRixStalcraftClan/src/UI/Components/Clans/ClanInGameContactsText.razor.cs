/*
 * Shows in-game contact names as a bold label followed by comma-separated links, each built by
 * LinkBuilder.GetCharacterLink from the stored region and the name. Like ClanContactsText, it
 * copies parameters into fields in OnParametersSet, sets a dirty flag on each change and lets
 * ShouldRender consume that flag. Region is among the compared values because every link target
 * depends on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using MudBlazor;
using MudBlazor.Utilities;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public class ClanInGameContactsText : ComponentBase
{
	private Typo _typo;
	private StalcraftRegion _region;
	private IEnumerable<string> _contacts;
	private string _class;
	private bool _dirty;

	[Parameter] public Typo Typo { get; init; } = Typo.body2;
	[Parameter, EditorRequired] public StalcraftRegion Region { get; init; }

	[Parameter, EditorRequired] public IEnumerable<string> Contacts { get; init; }
	[Parameter] public string Class { get; init; }

	[Inject] private IUserContext UserContext { get; set; }
	[Inject] private IRenderLocation RenderLocation { get; set; }
	[Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
	[Inject] private ITypedAuthorizationService AuthService { get; set; }

	/// <summary>
	/// Singular only for exactly one contact. A null sequence falls to the plural text, but
	/// BuildRenderTree returns before using it.
	/// </summary>
	private string Label => _contacts?.Count() == 1 ? "In-Game Contact" : "In-Game Contacts";

	private string BuiltClass => new CssBuilder("break-word")
		.AddClass(_class)
		.Build();

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (_contacts?.Any() != true)
			return;

		builder.OpenComponent<MudText>(0);
		builder.AddComponentParameter(1, "Typo", _typo);
		builder.AddComponentParameter(2, "Class", this.BuiltClass);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)((content) =>
		{
			content.OpenElement(4, "b");
			content.AddContent(5, this.Label);
			content.AddContent(6, ": ");
			content.CloseElement();
			content.AddMarkupContent(7, " ");
			content.AddContent(8, this.RenderInGameContacts());
		}));
		builder.CloseComponent();
	}

	protected override void OnParametersSet()
	{
		base.OnParametersSet();

		if (_typo != this.Typo)
		{
			_typo = this.Typo;
			this.MarkDirty();
		}
		if (_region != this.Region)
		{
			_region = this.Region;
			this.MarkDirty();
		}
		if (_class != this.Class)
		{
			_class = this.Class;
			this.MarkDirty();
		}

		if (!_contacts.Same(this.Contacts))
		{
			_contacts = this.Contacts;
			this.MarkDirty();
		}
	}

	protected override bool ShouldRender()
	{
		bool render = _dirty;
		_dirty = false;
		return render;
	}

	private void MarkDirty() => _dirty = true;

	private RenderFragment RenderInGameContacts()
	{
		// Snapshot of the contacts, so every link and separator in one build comes from the same
		// array.
		string[] names = _contacts.ToArray();
		int lastIndex = names.Length - 1;

		return (builder) =>
		{
			for (int i = 0; i <= lastIndex; i++)
			{
				// The copy matters here because the nested ChildContent lambda runs after the loop
				// has moved on. Capturing i directly would read it after the loop ended, one past
				// the last index, instead of this link's own name.
				int index = i;
				builder.OpenComponent<MudLink>(0);
				builder.AddComponentParameter(1, "Color", Color.Info);
				builder.AddComponentParameter(2, "Typo", Typo.inherit);
				builder.AddComponentParameter(3, "Href", LinkBuilder.GetCharacterLink(_region, names[index], false));
				builder.AddAttribute(4, "ChildContent", (RenderFragment)((builder2) =>
				{
					builder2.AddContent(5, names[index]);
				}));
				// Keys each link component by its position, so the render diff matches links by
				// index.
				builder.SetKey(index);
				builder.CloseComponent();

				if (index != lastIndex)
				{
					builder.AddContent(6, ", ");
				}
			}
		};
	}
}
