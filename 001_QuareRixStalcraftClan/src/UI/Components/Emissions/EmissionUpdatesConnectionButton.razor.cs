/*
 * Renders one MudBlazor button that opens and closes a SignalR connection to the emission updates
 * hub, and passes each pushed emission to the parent through EmissionUpdateReceived. ConnectAsync
 * builds the connection once and starts it. It runs on the first client-side initialization and
 * again on a click while disconnected; a click in any other state stops the connection. The hub's
 * reconnect and close events log and then re-render. The button's color, text and icon all come
 * from the connection state plus a hover flag. Disposal detaches the events and disposes the
 * connection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Linq;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Emissions.Hubs;

namespace QuareRix.StalcraftClan.UI.Components.Emissions
{
    public class EmissionUpdatesConnectionButton : ComponentBase, IAsyncDisposable
    {
        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public EventCallback<EmissionInfo> EmissionUpdateReceived { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        private ILogger<EmissionUpdatesConnectionButton> Log { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Created on the first ConnectAsync and reused for every later start and stop; while it is
        /// null, ConnectionState reads it as Disconnected.
        /// </summary>
        private HubConnection _connection;
        private HubConnectionState ConnectionState => _connection?.State ?? HubConnectionState.Disconnected;
        /// <summary>
        /// Set by the mouse-over and mouse-leave callbacks; it switches the label from the current
        /// state to the action a click would take.
        /// </summary>
        private bool _hover = false;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // During server prerendering no hub connection is opened, so the button first renders
            // as Disconnected.
            if (RenderLocation.IsServer)
                return; // on server, wait for page to load

            await ConnectAsync();
        }

        private async Task ConnectAsync()
        {
            // Building and handler registration happen only once, so repeated connects after a
            // stop don't attach duplicate handlers.
            if (_connection == null)
            {
                Uri hubUri = Navigation.ToAbsoluteUri(HubEndpoints.EmissionUpdates);
                // The client waits 12 seconds, then 1 minute before each of five more attempts:
                // six tries over about five minutes and twelve seconds, after which it stops
                // retrying and raises Closed.
                _connection = new HubConnectionBuilder()
                    .WithUrl(hubUri)
                    .WithAutomaticReconnect(reconnectDelays:
                        new[] { TimeSpan.FromSeconds(12), TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1) })
                    .Build();

                // If nothing arrives from the server for 60 seconds, the client treats the
                // connection as lost, which starts the reconnect schedule above.
                _connection.ServerTimeout = TimeSpan.FromSeconds(60);

                // The method name must match the one the hub sends; each call is deserialized into
                // EmissionUpdateMessage and routed to OnEmissionUpdateReceived.
                _connection.On<EmissionUpdateMessage>("ReceiveEmissionUpdate", OnEmissionUpdateReceived);
                _connection.Reconnected += OnReconnectedAsync;
                _connection.Reconnecting += OnReconnectingAsync;
                _connection.Closed += OnDisconnectedAsync;
            }
            // StartAsync throws unless the connection is Disconnected, so while it is Connecting
            // or Reconnecting this call does nothing.
            if (ConnectionState == HubConnectionState.Disconnected)
            {
                try
                {
                    await _connection.StartAsync();
                }
                catch (Exception ex)
                {
                    // The error is logged and swallowed, so OnInitializedAsync and a click both
                    // complete normally and the button keeps its Disconnected look.
                    Log.LogError(ex, "Failed to connect to emission updates hub");
                    return;
                }
                // This is reached only if StartAsync succeeded. A start failure is logged above
                // and leaves the connection Disconnected.
                OnConnected(_connection.ConnectionId);
            }
        }

        /// <summary>
        /// Returns a completed task if no connection was ever built; otherwise stopping raises
        /// Closed, and its handler re-renders.
        /// </summary>
        private Task DisconnectAsync()
            => _connection?.StopAsync() ?? Task.CompletedTask;

        #region Events
        private void OnEmissionUpdateReceived(EmissionUpdateMessage message)
        {
            // A null payload is dropped without calling the parent.
            if (message == null)
                return;

            Log.LogDebug("Received update for emission on {Region} region", message.Emission.Region.ToStringFast());
            // Only the emission inside the message is handed to the parent.
            EmissionUpdateReceived.InvokeAsync(message.Emission);
        }

        private void OnConnected(string connectionID)
        {
            Log.LogInformation("Connected to emission updates hub (connection ID: {ID})", connectionID);
        }

        /// <summary>
        /// Each lifecycle handler calls StateHasChanged so the color and text follow the new state;
        /// the work is synchronous, so each returns a completed task.
        /// </summary>
        private Task OnReconnectedAsync(string connectionID)
        {
            Log.LogInformation("Reconnected to emission updates hub (connection ID: {ID})", connectionID);
            StateHasChanged();
            return Task.CompletedTask;
        }

        private Task OnReconnectingAsync(Exception exception)
        {
            // A non-null exception means the connection dropped with an error and is logged as an
            // error; null is logged as information.
            if (exception != null)
                Log.LogError(exception, "Reconnecting to emission updates hub");
            else
                Log.LogInformation("Reconnecting to emission updates hub");
            StateHasChanged();
            return Task.CompletedTask;
        }

        private Task OnDisconnectedAsync(Exception exception)
        {
            if (exception != null)
                Log.LogError(exception, "Disconnecting from emission updates hub");
            else
                Log.LogInformation("Disconnecting from emission updates hub");
            StateHasChanged();
            return Task.CompletedTask;
        }
        #endregion

        #region UI
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per call site, so Blazor can diff one render against the
            // next.
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Disabled", Disabled);
            builder.AddComponentParameter(2, "EndIcon", GetIcon());
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            builder.AddComponentParameter(4, "Color", GetColor());
            builder.AddComponentParameter(5, "Class", "button-under-emissions");
            // Callbacks created with this component as receiver re-render it after they run, so
            // hovering swaps the text and icon at once.
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickAsync));
            builder.AddComponentParameter(7, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _hover = true; }));
            builder.AddComponentParameter(8, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _hover = false; }));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(10, GetText())));
            builder.CloseComponent();
        }

        /// <summary>
        /// Connecting and Reconnecting also take the stop path, which is what the hover label
        /// "Cancel" offers.
        /// </summary>
        private Task OnClickAsync()
        {
            if (Disabled)
                return Task.CompletedTask;
            if (ConnectionState == HubConnectionState.Disconnected)
                return ConnectAsync();
            return DisconnectAsync();
        }

        /// <summary>
        /// Green when connected, red when disconnected, warning color for every state in between.
        /// </summary>
        private MudBlazor.Color GetColor()
        {
            if (ConnectionState == HubConnectionState.Connected)
                return MudBlazor.Color.Success;
            if (ConnectionState == HubConnectionState.Disconnected)
                return MudBlazor.Color.Error;
            return MudBlazor.Color.Warning;
        }

        private string GetText()
        {
            static string GetTextWithState(string state)
                => $"Auto-Updates: {state}";

            // Example: Connected while hovered gives "Auto-Updates: Disconnect"; Reconnecting
            // without hover gives "Auto-Updates: Connecting...".
            if (ConnectionState == HubConnectionState.Connected)
            {
                if (!_hover)
                    return GetTextWithState("Connected");
                return GetTextWithState("Disconnect");
            }
            if (ConnectionState == HubConnectionState.Disconnected)
            {
                if (!_hover)
                    return GetTextWithState("Disconnected");
                return GetTextWithState("Connect");
            }
            if (!_hover)
                return GetTextWithState("Connecting...");
            return GetTextWithState("Cancel");
        }

        private string GetIcon()
        {
            // Connected and Disconnected show an end icon only while hovered, and a null EndIcon
            // shows none; the other states always show their icon.
            if (ConnectionState == HubConnectionState.Connected)
            {
                if (!_hover)
                    return null;
                return "<path d=\"M0 0h24v24H0zm0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 6.35V4.26c-.8.21-1.55.54-2.23.96l1.46 1.46c.25-.12.5-.24.77-.33zm-7.14-.94l2.36 2.36C4.45 8.99 4 10.44 4 12c0 2.21.91 4.2 2.36 5.64L4 20h6v-6l-2.24 2.24C6.68 15.15 6 13.66 6 12c0-1 .25-1.94.68-2.77l8.08 8.08c-.25.13-.5.25-.77.34v2.09c.8-.21 1.55-.54 2.23-.96l2.36 2.36 1.27-1.27L4.14 4.14 2.86 5.41zM20 4h-6v6l2.24-2.24C17.32 8.85 18 10.34 18 12c0 1-.25 1.94-.68 2.77l1.46 1.46C19.55 15.01 20 13.56 20 12c0-2.21-.91-4.2-2.36-5.64L20 4z\"/>";
            }
            if (ConnectionState == HubConnectionState.Disconnected)
            {
                if (!_hover)
                    return null;
                return "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4V1L8 5l4 4V6c3.31 0 6 2.69 6 6 0 1.01-.25 1.97-.7 2.8l1.46 1.46C19.54 15.03 20 13.57 20 12c0-4.42-3.58-8-8-8zm0 14c-3.31 0-6-2.690-6-6 0-1.01.25-1.97.7-2.8L5.24 7.74C4.46 8.97 4 10.43 4 12c0 4.42 3.58 8 8 8v3l4-4-4-4v3z\"/>".Replace("2.690", "2.69");
            }
            return "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 12c0 2.21.91 4.2 2.36 5.64L3 20h6v-6l-2.24 2.24C5.68 15.15 5 13.66 5 12c0-2.61 1.67-4.83 4-5.65V4.26C5.55 5.15 3 8.27 3 12zm8 5h2v-2h-2v2zM21 4h-6v6l2.24-2.24C18.32 8.85 19 10.34 19 12c0 2.61-1.67 4.83-4 5.65v2.09c3.45-.89 6-4.01 6-7.74 0-2.21-.91-4.2-2.36-5.64L21 4zm-10 9h2V7h-2v6z\"/>";
        }
        #endregion

        #region Dispose
        public async ValueTask DisposeAsync()
        {
            // Nothing was built before the first connect, so there is nothing to release.
            if (_connection == null)
                return;

            // Each step has its own try so that one failure doesn't skip the rest. The events are
            // detached before disposal, so the Closed raised while the connection shuts down
            // doesn't re-render this component.
            try
            {
                _connection.Reconnected -= OnReconnectedAsync;
            }
            catch { }
            try
            {
                _connection.Reconnecting -= OnReconnectingAsync;
            }
            catch { }
            try
            {
                _connection.Closed -= OnDisconnectedAsync;
            }
            catch { }
            try
            {
                await _connection.DisposeAsync();
            }
            catch { }
        }
        #endregion
    }
}
