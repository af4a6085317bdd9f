/// <summary>
/// Whether movement logic is set up; it defaults to NonInitialized.
/// </summary>
public enum MovementState
{
    NonInitialized,
    Initialized
}
