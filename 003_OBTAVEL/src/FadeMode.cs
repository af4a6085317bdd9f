/// <summary>
/// Fade speed choice; Fast is the zero default.
/// </summary>
public enum FadeMode
{
    Fast,
    Slow,
}
