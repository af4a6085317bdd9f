using UnityEngine;

/// <summary>
/// Characters in the game, from Hippo = 0 through Grandpa = 8.
/// </summary>
public enum PersonType
{
    Hippo,
    George,
    Leonard,
    Josie,
    Louie,
    Archie,
    Toni,
    Mark,
    Grandpa
}
