using System.Threading.Tasks;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Components;

namespace QuareRix.StalcraftClan.UI;

public static class DialogServiceExtensions
{
    /// <summary>
    /// Escape closes it and no close button is shown.
    /// </summary>
    public static void OpenDonateDialog(this IDialogService service)
    {
        DialogOptions options = new DialogOptions
        {
            CloseButton = false,
            CloseOnEscapeKey = true,
            MaxWidth = MaxWidth.Medium
        };
        service.Show<DonateDialog>(title: "Support the project!", options: options);
    }

    /// <summary>Opens a dialog that asks the user if they want to leave the page, and returns the response.</summary>
    /// <param name="service">Dialog service to use.</param>
    /// <returns>True if the user confirms they want to leave the page; false if the user opted to stay.</returns>
    public static async Task<bool> OpenUnsavedChangesDialogAsync(this IDialogService service)
    {
        bool? result = await service.ShowMessageBox(
            title: "Unsaved changes",
            message: "You have some unsaved changes - do you wish to leave the page anyway?",
            yesText: "Abandon changes", noText: "Return to editing");
        // A dismissed box yields null, which counts as staying on the page.
        return result ?? false;
    }
}
