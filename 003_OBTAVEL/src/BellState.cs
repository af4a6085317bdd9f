/// <summary>
/// Stages of a bell's lifecycle; unset fields read as Empty.
/// </summary>
public enum BellState
{
    Empty,
    Initialized,
    Process,
    Alarm,
}
