using UnityEngine;

/// <summary>
/// Mini-game lifecycle from NotInitialized to Ended; NotInitialized is the zero default.
/// </summary>
public enum GameState
{
    NotInitialized,
    Initialized,
    InProcess,
    Ended,
}
