/// <summary>
/// Map setup stages up to InProcess; NonItitialized is the zero default.
/// </summary>
public enum MapState
{
    NonItitialized,
    Ititialized,
    PathBuild,
    InProcess
}
