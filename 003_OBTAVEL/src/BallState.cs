/// <summary>
/// Ball behaviour states; a new or zeroed value reads as Idle.
/// </summary>
public enum BallState
{
    Idle,
    Rebound,
    Rotate,
    Fall,
}
