/*
 * Notified when the screen starts darkening and when it is fully visible again.
 */
namespace OBTAVEL
{
    public interface IFadeCallbackReceiver
    {
        void OnScreenBeganToGetDark();

        void OnScreenBecameFullyVisible();
    }
}
