/// <summary>
/// Horizontal movement direction; Right is zero, the same order as LookAt.
/// </summary>
public enum MoveDiraction
{
    Right,
    Left
}
