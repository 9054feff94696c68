/*
 * Combinable flags for item binding and drop-on-death behaviour.
 */
namespace QuareRix.StalcraftClan.Items;

[Flags]
public enum StalcraftItemBoundState
{
    None = 0,
    NoDropOnDeath = 1 << 1,
    BindOnUse = 1 << 2,
    BindOnGet = 1 << 3,
    BindButDropOnDeath = 1 << 4
}
