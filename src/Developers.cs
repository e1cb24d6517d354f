/// <summary>
/// Five developer identifiers, numbered zero to four by declaration order.
/// </summary>
public enum Developers
{
ObbeRix,
Dradenor,
PrisaTo,
MelriRa,
JalviRio,
}
