using UnityEngine;

/// <summary>
/// Tie colours, with Empthy as the zero default before Red, Blue, Yellow.
/// </summary>
public enum TieType
{
    Empthy,
    Red,
    Blue,
    Yellow
}
