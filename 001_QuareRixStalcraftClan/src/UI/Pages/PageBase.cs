/*
 * Base class for pages. During client rendering it subscribes to the user context's login and
 * logout events and forwards them to virtual hooks, then removes those subscriptions in Dispose.
 * It also provides navigation helpers that merge query parameters into a URI and let history
 * replacement take effect only on the client. A Loading flag starts true and changes only on the
 * client.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Utilities;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Components.Common;

namespace QuareRix.StalcraftClan.UI.Pages
{
	public abstract class PageBase : MultiPrerenderingComponent, IDisposable
	{
		/// <summary>
		/// Only ToggleLoading changes this, and it returns early on the server, so server-rendered
		/// output always sees true.
		/// </summary>
		protected bool Loading { get; private set; } = true;

		// Dependencies
		[Inject]
		protected IUserContext UserContext { get; init; } = default!;
		[Inject]
		protected IRenderLocation RenderLocation { get; init; } = default!;
		[Inject]
		protected NavigationManager Navigation { get; init; } = default!;
		#region Lifecycle
		protected override Task OnInitializedAsync()
		{
			// Dispose checks the same flag, so each subscription made here has a matching removal
			// there.
			if (RenderLocation.IsClient)
			{
				UserContext.LoggedIn += OnUserLoggedIn;
				UserContext.LoggedOut += OnUserLoggedOut;
			}
			return base.OnInitializedAsync();
		}
		#endregion

		/// <summary>
		/// Updates query parameters in current page URI and navigates to the URI.
		/// </summary>
		protected void UpdateQueryParameters(Dictionary<string, object?>? queryParameters, bool forceLoad = false, bool replace = false)
		{
			// A null dictionary navigates to the current URI unchanged, which with forceLoad
			// reloads the page.
			string uri = queryParameters is not null 
				? Navigation.GetUriWithQueryParameters(queryParameters)
				: Navigation.Uri;
			NavigateTo(uri, forceLoad, replace);
		}

		protected void NavigateTo(string uri, Dictionary<string, object?>? queryParameters, bool forceLoad = false, bool replace = false)
		{
			if (queryParameters is not null)
				uri = Navigation.GetUriWithQueryParameters(uri, queryParameters);
			NavigateTo(uri, forceLoad, replace);
		}

		protected void NavigateTo(string uri, bool forceLoad = false, bool replace = false)
		{
			// A replace request is ignored unless rendering on the client.
			Navigation.NavigateTo(uri, forceLoad, replace: replace && RenderLocation.IsClient);
		}

		protected void ToggleLoading(bool loading)
		{
			if (RenderLocation.IsServer)
				return;

			this.Loading = loading;
			// Only switching loading off calls StateHasChanged here; setting it true does not
			// request a rerender.
			if (!loading)
				StateHasChanged();
		}

		/// <summary>
		/// These adapt the event signatures to the parameterless or user-only hooks that subclasses
		/// override.
		/// </summary>
		private void OnUserLoggedIn(object? sender, IUser user) => OnUserLoggedIn(user);
		private void OnUserLoggedOut(object? sender, EventArgs e) => OnUserLoggedOut();

		protected virtual void OnUserLoggedIn(IUser? user) { }
		protected virtual void OnUserLoggedOut() { }

		/// <summary>
		/// Replaces the base persistence step with a no-op.
		/// </summary>
		protected override Task PersistAsync() => Task.CompletedTask;

		public override void Dispose()
		{
			if (RenderLocation.IsClient)
			{   // errors on exceptional cases, e.g. disconnecting on page visit
				try { UserContext.LoggedIn -= OnUserLoggedIn; } catch { }
				try { UserContext.LoggedOut -= OnUserLoggedOut; } catch { }
			}
			base.Dispose();
		}
	}
}
