using UnityEngine;

/// <summary>
/// Map point status; new or zeroed values read as Inactive.
/// </summary>
public enum MapPointState
{
    Inactive,
    Current,
    Active,
}
