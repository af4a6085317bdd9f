/// <summary>
/// Tent states, lowercase as written; idel is the zero default.
/// </summary>
public enum TentState
{
    idel,
    collapses,
    twists,
    blows_down,
    fall
}
