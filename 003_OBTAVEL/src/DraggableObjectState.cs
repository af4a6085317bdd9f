/// <summary>
/// Drag status of an object: Empty, being dragged, or Installed.
/// </summary>
public enum DraggableObjectState
{
    Empty,
    Drag,
    Installed
}
