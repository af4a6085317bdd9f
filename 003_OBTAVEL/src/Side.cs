using UnityEngine;

/// <summary>
/// A side: None as the zero default, then Top, Bottom, Right, Left.
/// </summary>
public enum Side
{
    None,
    Top,
    Bottom,
    Right,
    Left
}
