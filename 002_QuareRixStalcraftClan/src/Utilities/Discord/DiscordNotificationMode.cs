/*
 * How each new Discord notification treats the previous one: keep it, delete it and repost, or
 * edit it in place; each mode has a label and description.
 */
using System.ComponentModel;

namespace QuareRix.StalcraftClan.Utilities.Discord;

public enum DiscordNotificationMode
{
    [DisplayName("Keep All Messages"), DescriptionText("Every notification will be a new message, so you can build your own history!")]
    KeepAll,
    [DisplayName("Replace Last Message"), DescriptionText("Previous notification will be deleted, and then a new one will be posted.")]
    ReplaceLast,
    [DisplayName("Edit Last Message"), DescriptionText("Previous notification will be edited, so the chat won't move.")]
    EditLast
}
