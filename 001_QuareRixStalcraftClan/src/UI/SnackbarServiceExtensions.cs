/*
 * Shows an error snackbar rendered by ExceptionSnackbar, passing the title, the message and the
 * refresh-button flag to it as component parameters by name.
 */
using System;
using System.Collections.Generic;
using QuareRix.StalcraftClan.UI.Components;
using MudBlazor;

namespace QuareRix.StalcraftClan.UI;

public static class SnackbarServiceExtensions
{
    public static void ShowExceptionSnackbar(
        this ISnackbar service,
        string title, string message,
        bool showRefreshButton = false, Action<SnackbarOptions>? configure = null, string? key = null)
    {
        // nameof keeps these keys tied to the component's parameter names.
        Dictionary<string, object?> @params = new Dictionary<string, object?>(capacity: 3)
        {
            { nameof(ExceptionSnackbar.Message), message },
            { nameof(ExceptionSnackbar.ShowRefreshButton), showRefreshButton },
            { nameof(ExceptionSnackbar.Title), title }
        };
        service.Add<ExceptionSnackbar>(@params, Severity.Error, (options) =>
        {
            // Set before the caller's configure callback runs, so a caller can still turn
            // RequireInteraction off or change other options.
            options.RequireInteraction = true;
            configure?.Invoke(options);
        }, key: key);
    }
}
