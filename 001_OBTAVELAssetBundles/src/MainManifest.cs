/*
 * Caches the main AssetBundleManifest behind a small state machine and hands it out through
 * GetManifest. The first request starts one LoadManifestBundle. Requests made while it runs join
 * its completion event, and later requests get the stored result at once. The cache version is the
 * global assets version times a rotating offset kept in PlayerPrefs, so a periodic bump forces a
 * fresh download. Unload makes the next request reload with the stored offset, without the time
 * check.
 */
using System;
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
    public static class BundleManifestStateExtension
    {
        /// <summary>
        /// True only when every bit of valid is set in current. For example, 0b0110 against 0b0010
        /// is true, while 0b0010 against 0b0110 is false.
        /// </summary>
        public static bool HasState(this ManifestLogic current, ManifestLogic valid)
        {
            int _valid = (int)valid;
            return ((int)current & _valid) == _valid;
        }
    }

    public static class MainManifest
    {
        public enum State : byte
        {
            Empty = 0,
            Unloaded,
            Loaded,
            NotFound,
        }

        const string timeCheckManifestPref = "MainManifestLastTime";
        const string lastManifestCachePref = "MainManifestCacheVersion";

        static AssetBundleManifest instance;
        static State manifest_state;
        /// <summary>
        /// Non-null only while a load is in flight; BufferManifest clears it.
        /// </summary>
        static LoadManifestBundle loader;

        public static State GetState() { return manifest_state; }

        public static void GetManifest(Action<AssetBundleManifest> result_call)
        {
            if (result_call == null)
                throw new ArgumentNullException("resul_call");

            switch (manifest_state)
            {
                //start load maniferst
                case State.Empty:
                    {
                        if (loader != null)
                        {
                            loader.OnComplete(result_call);
                            return;
                        }

                        // Storage being disabled settles the state as NotFound and answers null
                        // immediately.
                        if (!OBTAVELSettings.settings.asset_bundle_storage_enabled || BundlesManager.settings.manifest_state.HasState(ManifestLogic.Disabled))
                        {
                            manifest_state = State.NotFound;
                            result_call(null);
                            return;
                        }

                        int update_manifest_delay = BundlesManager.settings.update_manifest_delay;
                        // The stored offset is reduced to 0–14 before use.
                        int versionOffset = (PlayerPrefs.GetInt(lastManifestCachePref, 0) % 15);
                        if (Application.internetReachability != NetworkReachability.NotReachable)
                        {
                            // Online and due for a refresh, the offset grows by one and is stored.
                            // Example: stored 14 gives 14, then 15 is used and saved, and the next
                            // read gives 0. With global version 3 and offset 2, the version is 9.
                            if (update_manifest_delay <= 0 || Utils.HasTimePassed(timeCheckManifestPref, update_manifest_delay, true))
                            {
                                versionOffset += 1;
                                PlayerPrefs.SetInt(lastManifestCachePref, versionOffset);

                                if (update_manifest_delay > 0)
                                    Utils.SetCurrentTimeToPref(timeCheckManifestPref);
                            }
                        }

                        StartLoadManiferst(result_call, (uint)versionOffset);
                        return;
                    }

                //maniferst already loaded
                case State.Loaded:
                    result_call(instance);
                    return;
                //this file not found in storages
                case State.NotFound:
                    // instance is null in this state, so callers get null.
                    result_call(instance);
                    return;
                //called manually
                case State.Unloaded:
                    {
                        if (loader != null)
                        {
                            loader.OnComplete(result_call);
                            return;
                        }
                        StartLoadManiferst(result_call, (uint)PlayerPrefs.GetInt(lastManifestCachePref, 0) % 15);
                        return;
                    }
            }
        }

        /// <summary>
        /// Only the reference and state are reset; no loader is cancelled.
        /// </summary>
        public static void Unload()
        {
            instance = null;
            manifest_state = State.Unloaded;
        }

        static void BufferManifest(AssetBundleManifest manifest)
        {
            if (manifest == null)
            {
                manifest_state = State.NotFound;
                instance = null;
            }
            else
            {
                instance = manifest;
                manifest_state = State.Loaded;
            }
            loader = null;
        }

        /// <summary>
        /// BufferManifest subscribes before the caller, so the state is already Loaded or NotFound
        /// when the caller's callback runs.
        /// </summary>
        static void StartLoadManiferst(Action<AssetBundleManifest> result_call, uint versionOffset)
        {
            loader = new LoadManifestBundle();
            loader.OnComplete(BufferManifest)
                .OnComplete(result_call)
                .SetVersion(OBTAVELSettings.settings.global_assets_version * (versionOffset + 1))
                .LoadOnZeroScene();
        }

        /// <summary>
        /// Wraps one callback so it can later be invoked with whatever instance is stored at that
        /// moment.
        /// </summary>
        internal class CallResult
        {
            public Action<AssetBundleManifest> result_call;

            public CallResult(Action<AssetBundleManifest> result_call)
            {
                this.result_call = result_call;
            }

            public void Call()
            {
                result_call(instance);
            }
        }
    }
}
