using UnityEngine;

/// <summary>
/// Five mushroom sizes, numbered First = 0 through Fifth = 4.
/// </summary>
public enum MushroomSize
{
    First,
    Second,
    Third,
    Fourth,
    Fifth
}
