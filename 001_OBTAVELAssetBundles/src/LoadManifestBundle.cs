/*
 * Loads the main manifest bundle and hands subscribers the AssetBundleManifest inside it rather
 * than the bundle. The update dialogue and error restarts are switched off, and its own handler is
 * attached to the base bundle event. That handler extracts the manifest asset, notifies
 * subscribers, clears them so each is called once, and unloads the bundle on the next frame while
 * keeping the loaded manifest object. The default URL combines bundle 0's path prefix with the
 * platform folder name.
 */
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
    public class LoadManifestBundle : LoadAssetBundle
    {
        /// <summary>
        /// Hides the base event; base.OnLoadDone carries only the internal bundle handler.
        /// </summary>
        public event System.Action<AssetBundleManifest> OnLoadDone;

        public LoadManifestBundle() : this(GetMainManifestURL())
        { }

        public LoadManifestBundle(string manifest_url) : base(manifest_url)
        {
            allow_update_app_dialogue = false;
            allow_restart_after_error = false;
            base.OnLoadDone += OnBundleLoadDone;
        }

        public LoadManifestBundle OnComplete(System.Action<AssetBundleManifest> callback)
        {
            OnLoadDone += callback;
            return this;
        }

        void OnBundleLoadDone(AssetBundle bundle)
        {
            if (bundle)
            {
                AssetBundleManifest assetBundleManifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                if (OnLoadDone != null)
                    OnLoadDone(assetBundleManifest);

                // The unload waits a frame, and passing false keeps the extracted manifest object
                // valid for the callers.
                OBTAVEL.NextFrameCall.Add(delegate () { bundle.Unload(false); });
            }
            else if (OnLoadDone != null)
                OnLoadDone(null);
            OnLoadDone = null;
        }

        public static string GetMainManifestURL()
        {
            string dir = BundlesManager.GetBundle(0).path.prefix;
            string plt = PathInfo.GetPlatformFolderName();
            return new PathInfo(dir, plt).Path(Languages.Language.none);
        }
    }
}
