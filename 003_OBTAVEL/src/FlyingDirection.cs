/// <summary>
/// Vertical flying direction; Up is the zero default.
/// </summary>
public enum FlyingDirection
{
    Up,
    Down
}
