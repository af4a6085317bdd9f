/// <summary>
/// Fast or Slow choice, with Fast as the zero default.
/// </summary>
public enum FastMode
{
    Fast,
    Slow
}
