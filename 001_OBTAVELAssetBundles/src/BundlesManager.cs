/*
 * Static entry point over the bundle list held in the settings asset. The static constructor loads
 * that asset, or creates it, only when bundle storage is enabled. StaticAwake chooses the
 * localization storage and, when bundles are allowed, asks for the main manifest. The manifest
 * callback sets up each bundle's dependent logic and waits for scene 0 to unload. After that,
 * bundles are prepared strictly one after another, each load's completion starting the next.
 */
using OBTAVEL;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace OBTAVEL.AssetBundles
{
    /// <summary>
    /// Control AssetBundle System.
    /// </summary>
    public static class BundlesManager
    {
        /// <summary>
        /// These indices match the default order in BundlesSettingsData: 0 is the localized
        /// ".locale" entry and 1 is "nonlanguage.locale".
        /// </summary>
        public const int localizedBundle = 0;
        public const int nonLocalizedBundle = 1;

        public static BundlesSettingsData settings { get; private set; }
        /// <summary>
        /// Cursor for PrepareNext. It only ever increases, so the preparation chain passes over the
        /// list once.
        /// </summary>
        public static int prepareNowIndex { get; private set; }

        [AwakeStatic(false)]
        public static void StaticAwake()
        {
            AwakeStatic.Done(typeof(BundlesManager));
            if (EditorOBTAVELSettings.AllowedAssetBundles())
                MainManifest.GetManifest(PrepareLoaders);
            LocalizationManager.Initialize(EditorOBTAVELSettings.AllowedAssetBundles() ? new LocalizationBundles() : new Localization.LocalizationResources());
        }

        static BundlesManager()
        {
            Init();
        }

        public static BundlesSettingsData Init()
        {
            // With storage disabled, settings stays unassigned, so every lookup below depends on
            // this setting being on.
            if (!OBTAVELSettings.settings.asset_bundle_storage_enabled)
                return null;

            settings = Resources.Load<BundlesSettingsData>("AssetBundlesSettings");
            if (!settings)
                settings = EditorOBTAVELSettings.CreateAsset<BundlesSettingsData>("Assets/Resources/AssetBundlesSettings.asset", "OBTAVEL.Linker.AssetBundlesSettingsData");

            return settings;
        }

        public static ManagedBundle GetBundle(int index)
        {
            // There is no range check, so an index outside the array throws
            // IndexOutOfRangeException.
            return settings.bundles[index];
        }

        public static ManagedBundle GetBundle(string postfix)
        {
            // Linear scan in which the first bundle whose postfix matches wins; null means no
            // bundle has that postfix.
            for (int i = 0; i < settings.bundles.Length; i++)
                if (settings.bundles[i].path.postfix == postfix)
                    return settings.bundles[i];
            return null;
        }

        /// <summary>
        /// Will be loaded and get events for next load after unload zero Scene
        /// </summary>
        public static void LoadForNextScene(int bundleIndex, Action<AssetBundle> completed)
        {
            GetBundle(bundleIndex).OnNextLoad(completed).LoadForNextScene();
        }

        /// <summary>
        /// Just async load
        /// </summary>
        public static void LoadAsync(int bundleIndex, Action<AssetBundle> completed)
        {
            GetBundle(bundleIndex).OnNextLoad(completed).LoadAsync();
        }

        /// <summary>
        /// Return count managed bundles.
        /// </summary>
        public static int CountBundles()
        {
            return settings.bundles.Length;
        }

        static void PrepareLoaders(AssetBundleManifest manifest)
        {
            for (int i = 0; i < settings.bundles.Length; i++)
                settings.bundles[i].InitDependentLogic();

            // Subscribing only happens after the manifest callback, so preparation never starts
            // before the manifest request has answered.
            SceneManager.sceneUnloaded += ZeroSceneUnload;
        }

        static void ZeroSceneUnload(Scene unloaded)
        {
            if (unloaded.buildIndex == 0)
            {
                // Unsubscribing here means only the first unload of build index 0 starts
                // preparation.
                SceneManager.sceneUnloaded -= ZeroSceneUnload;
                PrepareNext();
            }
        }

        /// <summary>
        /// The signature matches Action&lt;AssetBundle&gt; so this method can itself be the
        /// completion callback; the bundle it receives is ignored. Example with two bundles where
        /// only index 1 needs preparation: index 0 is skipped by direct recursion, index 1 loads
        /// asynchronously, and its completion calls back with the cursor at 2, which ends the
        /// chain.
        /// </summary>
        static void PrepareNext(AssetBundle empty = null)
        {
            if (prepareNowIndex < settings.bundles.Length)
            {
                var bundle = settings.bundles[prepareNowIndex++];
                if (bundle.IsNeedPrepareLoad())
                    bundle.OnNextLoad(PrepareNext).LoadAsync();
                else
                    PrepareNext();
            }
        }
    }
}
