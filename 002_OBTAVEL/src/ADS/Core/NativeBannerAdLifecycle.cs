/*
 * Native banner policy: hidden on every scene unless an override forces it, and 320x80 by default.
 * Showing first passes position and size to ManagerGoogle.RefreshNativeBanner and then shows the
 * banner; darkening hides it.
 */
namespace OBTAVEL.ADS.Core
{
    public class NativeBannerAdLifecycle : BaseBannerLifecycle
    {
        protected AdSize default_size = AdSize.Native_banner_minimal_320x80;

        protected override bool IsVisibleOnScene(string scene_name) { return false; }
        
        protected override AdSize GetSizeOnScene(string scene_name) { return default_size; }

        public override void ShowBanner(AdPosition ad_pos, AdSize ad_size)
        {
            OBTAVEL.ManagerGoogle.RefreshNativeBanner(ad_pos, ad_size);
            OBTAVEL.ManagerGoogle.ShowNativeBanner(false);
        }

        public override void OnScreenBeganToGetDark()
        {
            OBTAVEL.ManagerGoogle.HideNativeBanner(true);
        }
    }
}
