using UnityEngine;

/// <summary>
/// Layer slots for HO objects: Default first, then Back, Middle, Front.
/// </summary>
public enum HOLayer
{
    Default,
    Back,
    Middle,
    Front
}
