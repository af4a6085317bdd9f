/// <summary>
/// Focus speed; unlike FadeMode and SpeedMode, Slow is the zero default.
/// </summary>
public enum FocusMode
{
    Slow,
    Quick,
}
