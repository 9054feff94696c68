/*
 * Treats both the main Enter key and the numeric keypad's Enter as Enter.
 */
using Microsoft.AspNetCore.Components.Web;

namespace QuareRix.StalcraftClan.UI;

public static class KeyboardEventArgsExtensions
{
    public static bool IsEnter(this KeyboardEventArgs e)
        => (e.Code == "Enter" || e.Code == "NumpadEnter");
}
