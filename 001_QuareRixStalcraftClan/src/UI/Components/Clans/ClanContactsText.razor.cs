/*
 * Shows a list of contact names as one line of text: a bold label, singular for exactly one name
 * and plural otherwise, then the names separated by commas, each in a span with the click-select
 * class. OnParametersSet copies the parameters into private fields, and each changed value sets
 * the dirty flag. ShouldRender reads and clears that flag, so the component re-renders only after
 * a compared value changes. Nothing is rendered when the contact sequence is null or empty.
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

public class ClanContactsText : ComponentBase
{
	private Typo _typo;
	private string _label;
	private IEnumerable<string> _contacts;
	private string _class;
	private bool _dirty;

	[Parameter] public Typo Typo { get; init; } = Typo.body2;
	[Parameter, EditorRequired] public string LabelSingular { get; init; }
	[Parameter, EditorRequired] public string LabelPlural { get; init; }

	[Parameter, EditorRequired] public IEnumerable<string> Contacts { get; init; }
	[Parameter] public string Class { get; init; }

	[Inject] private IUserContext UserContext { get; set; }
	[Inject] private IRenderLocation RenderLocation { get; set; }
	[Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
	[Inject] private ITypedAuthorizationService AuthService { get; set; }

	private string Label => _contacts?.Count() == 1 ? LabelSingular : LabelPlural;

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
			content.AddContent(8, this.RenderContacts());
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
		if (_label != this.Label)
		{
			_label = this.Label;
			this.MarkDirty();
		}
		if (_class != this.Class)
		{
			_class = this.Class;
			this.MarkDirty();
		}

		// Same decides whether the sequence counts as changed. When it does, the new reference is
		// stored and a render is requested.
		if (!_contacts.Same(this.Contacts))
		{
			_contacts = this.Contacts;
			this.MarkDirty();
		}
	}

	protected override bool ShouldRender()
	{
		// The flag is cleared on read, so a render that follows no parameter change is skipped.
		bool render = _dirty;
		_dirty = false;
		return render;
	}

	private void MarkDirty() => _dirty = true;

	private RenderFragment RenderContacts()
	{
		// The names are copied to an array once per build, so the fragment does not enumerate the
		// sequence again. Example: three names give lastIndex 2 and the output "A, B, C", with no
		// separator after the last name.
		string[] names = _contacts.ToArray();
		int lastIndex = names.Length - 1;

		return (builder) =>
		{
			for (int i = 0; i <= lastIndex; i++)
			{
				int index = i;
				builder.OpenElement(0, "span");
				builder.AddAttribute(1, "class", "click-select");
				builder.AddContent(2, names[index]);
				builder.CloseElement();

				if (index != lastIndex)
				{
					builder.AddContent(3, ", ");
				}
			}
		};
	}
}
