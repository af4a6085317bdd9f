using UnityEngine;

/// <summary>
/// Places a character can interact with; Empthy is the zero default.
/// </summary>
public enum InteractiblePlace
{
    Empthy,
    Tree,
    Bell,
    Plane,
    Bed,
    Curtains,
    Bush,
    Papa,
    Backpack,
    InteractivePlace
}
