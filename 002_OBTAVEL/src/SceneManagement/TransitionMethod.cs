/*
 * Scene transition modes; SYNC_UNLOAD aliases Default, and both have the value 0.
 */
namespace OBTAVEL.SceneManagement
{
    [System.Serializable]
    public enum TransitionMethod : int
    {
        Default,
        Tween,
        None,
        SYNC_UNLOAD = Default
    }
}
