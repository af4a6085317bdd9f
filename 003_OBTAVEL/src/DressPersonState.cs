/// <summary>
/// Whether a character is dressed; it defaults to NotDressed.
/// </summary>
public enum DressPersonState
{
    NotDressed,
    Dressed,
}
