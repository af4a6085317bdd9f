/// <summary>
/// Speed choice with Fast as the zero default, laid out like FadeMode.
/// </summary>
public enum SpeedMode
{
    Fast,
    Slow,
}
