/*
 * Serializable settings asset with a debug flag, the manifest mode, the manifest refresh delay and
 * the managed bundle list, whose default order puts the localized bundle at index 0.
 */
using OBTAVEL.AssetBundles;
using System;
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
    /// <summary>
    /// Contains main management data.
    /// </summary>
    [Serializable]
    public abstract class BundlesSettingsData : ScriptableObject
    {
        public bool debug_mode;
        public ManifestLogic manifest_state = ManifestLogic.Disabled;
        public int update_manifest_delay = 7;

        public ManagedBundle[] bundles = new ManagedBundle[]
        {
            new ManagedBundle(new PathInfo(".locale", false))
            {
                localized = true
            },
            new ManagedBundle(new PathInfo("nonlanguage.locale", false))
        };
    }
}
