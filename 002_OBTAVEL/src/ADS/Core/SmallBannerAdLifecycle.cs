/*
 * Small banner policy: visible on every scene unless an override hides it, and 320x50 by default.
 * Showing first refreshes position and size in ManagerGoogle and then shows the banner; darkening
 * hides it.
 */
namespace OBTAVEL.ADS.Core
{
    public class SmallBannerAdLifecycle : BaseBannerLifecycle
    {
		protected AdSize default_size = AdSize.Standard_banner_320x50;

        protected override bool IsVisibleOnScene(string scene_name) { return true; }
        
        protected override AdSize GetSizeOnScene(string scene_name) { return default_size; }

        public override void ShowBanner(AdPosition ad_pos, AdSize ad_size)
        {
            OBTAVEL.ManagerGoogle.RefreshSmallBanner(ad_pos, ad_size);
            OBTAVEL.ManagerGoogle.ShowSmallBanner(false, AdPosition.Undefined);
        }

        public override void OnScreenBeganToGetDark()
        {
            OBTAVEL.ManagerGoogle.HideSmallBanner(true);
        }
    }
}
