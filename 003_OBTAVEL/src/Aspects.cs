/// <summary>
/// Screen aspect ratios, three portrait then their landscape mirrors; _9x18 is the default.
/// </summary>
public enum Aspects
{
    _9x18,
    _9x16,
    _3x4,
    _18x9,
    _16x9,
    _4x3
}
