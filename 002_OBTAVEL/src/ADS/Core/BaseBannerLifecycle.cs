/*
 * Decides on each screen fade-in whether the banner shows and with which position and size, asking
 * subclasses for per-scene defaults. Overrides set through OverrideSettings win over those
 * defaults but last for one refresh only, because RefreshBanner clears them at its end. Showing
 * goes through ShowBanner, and hiding reuses OnScreenBeganToGetDark.
 */
using OBTAVEL.SceneManagement;
using UnityEngine;

namespace OBTAVEL.ADS.Core
{
    public abstract class BaseBannerLifecycle : IFadeCallbackReceiver
    {
        protected AdPosition override_pos = AdPosition.Undefined;

        protected AdPosition default_pos = AdPosition.Bottom_Centered;

        /// <summary>
        /// Three states: 0 means no override, 1 forces visible, -1 forces hidden.
        /// </summary>
        protected int override_visible = 0;

        protected AdSize override_size = null;
        
        protected abstract bool IsVisibleOnScene(string scene_name);

        protected abstract AdSize GetSizeOnScene(string scene_name);

        public abstract void OnScreenBeganToGetDark();

        public void OverrideSettings(bool? visible = null, AdPosition pos = AdPosition.Undefined, AdSize size = null){
            // Example: OverrideSettings(false) stores -1, so IsVisible returns false on any scene.
            // Calling it with no arguments restores all three defaults.
            override_visible = visible == null ? 0 : visible == true ? 1 : -1;
            override_pos = pos;
            override_size = size;
        }
        
        public void OnScreenBecameFullyVisible()
        {
            RefreshBanner();
        }
        
        protected virtual AdPosition GetPositionOnScene(string scene_name)
        {
            return default_pos;
        }

        public abstract void ShowBanner(AdPosition ad_pos, AdSize ad_size);

        public bool IsVisible(string scene_name)
        {
            if(override_visible == 0)
                return IsVisibleOnScene(scene_name);

            return override_visible > 0;
        }

        public AdPosition GetPosition(string scene_name)
        {
            if (override_pos != AdPosition.Undefined)
                return override_pos;

            return GetPositionOnScene(scene_name);
        }

        public AdSize GetSize(string scene_name)
        {
            if (override_size != null)
                return override_size;

            return GetSizeOnScene(scene_name);
        }

        protected bool RefreshBanner()
        {
            bool visible = false;

            // On other platforms nothing is shown or hidden and false is returned, though the
            // overrides are still cleared.
            if (Application.isEditor || Application.isMobilePlatform)
            {
                var scene_name = SceneLoaderBase.GetCurrentSceneName();

                visible = IsVisible(scene_name);
                if (visible)
                {
                    AdPosition pos = GetPosition(scene_name);
                    AdSize size = GetSize(scene_name);

                    ShowBanner(pos, size);
                }
                else
                {
                    OnScreenBeganToGetDark();
                }
            }

            // Clearing here makes every override one-shot.
            OverrideSettings();

            return visible;
        }
        
    }
}
