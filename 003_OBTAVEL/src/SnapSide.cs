/// <summary>
/// Side to snap to; Left is zero here, the reverse of LookAt's order.
/// </summary>
public enum SnapSide
{
    Left,
    Right,
}
