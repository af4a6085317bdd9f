/// <summary>
/// Facing direction; Right is the zero default.
/// </summary>
public enum LookAt
{
    Right,
    Left
}
