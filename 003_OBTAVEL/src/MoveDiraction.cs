public enum MoveDiraction
{
    /// <summary>
    /// Horizontal movement direction; Right is zero, the same order as LookAt.
    /// </summary>
    Right,
    Left
}
