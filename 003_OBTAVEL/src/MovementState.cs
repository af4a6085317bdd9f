public enum MovementState
{
    /// <summary>
    /// Whether movement logic is set up; it defaults to NonInitialized.
    /// </summary>
    NonInitialized,
    Initialized
}
