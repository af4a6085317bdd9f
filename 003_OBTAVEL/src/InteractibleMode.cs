using UnityEngine;

/// <summary>
/// Interaction difficulty, Easy or Hard; Easy is the zero default.
/// </summary>
public enum InteractibleMode
{
    Easy,
    Hard,
}
