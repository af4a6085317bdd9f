/*
 * Loads one asset bundle either from a local file or from a URL through Unity's versioned cache.
 * Chainable setters configure the version hash and the retry and dialogue policies. GetInstruction
 * is the coroutine body: for a URL it waits for connectivity when the version is not cached, then
 * sends requests in a loop, retrying every 3 seconds on failure unless the policy or platform says
 * to give up. Every outcome reaches subscribers through OnLoadDone, with null meaning failure.
 * While a download is active, pause events and errors are logged to analytics.
 */
using System.Collections;
using OBTAVEL;
using System.IO;
using System;
using UnityEngine.Networking;
using OBTAVEL.AssetBundles;
using UnityEngine.Networking.Types;
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
    /// <summary>
    /// Controlls download AssetBundle.
    /// </summary>
    public class LoadAssetBundle : LoadableObject
    {
        /// <summary>
        /// Hash version. Can changed loader require.
        /// </summary>
        public Hash128 bundle_hash;
        /// <summary>
        /// Receives the loaded bundle, or null when loading failed or was given up.
        /// </summary>
        public event System.Action<AssetBundle> OnLoadDone;
        protected AsyncOperation load_operation;

        public string bundle_url { get { return identifier; } }
        /// <summary>
        /// When false, or in the editor or a standalone player, one failed attempt returns null
        /// instead of waiting 3 seconds and retrying.
        /// </summary>
        public bool allow_wait_connection = true;
        /// <summary>
        /// Decides whether a 404 response shows the update-application panel or simply returns
        /// null.
        /// </summary>
        public bool allow_update_app_dialogue = true;
        /// <summary>
        /// Decides whether network and HTTP errors go to the error handler and retry, or fail at
        /// once with a warning.
        /// </summary>
        public bool allow_restart_after_error = true;

        /// <summary>
        /// Empty until the first error. It selects between logging to analytics and showing the
        /// quit dialog in HandleErrorMessage, and it suppresses the reachability panel logic. Reset
        /// does not clear it.
        /// </summary>
        string last_error = string.Empty;

        public LoadAssetBundle(string bundle_url) : base(bundle_url)
        {
        }

        /// <summary>
        /// Synchronous path: the event fires through CallLoadDoneEvent, which drops the
        /// subscribers, and then the loader is disposed.
        /// </summary>
        public virtual AssetBundle Load()
        {
            loadPrepared = true;
            AssetBundle loaded_bundle = AssetBundle.LoadFromFile(identifier);
            CallLoadDoneEvent(loaded_bundle);
            Dispose();
            return loaded_bundle;
        }

        public LoadAssetBundle OnComplete(System.Action<AssetBundle> callback)
        {
            OnLoadDone += callback;
            return this;
        }

        /// <summary>
        /// Bundle will be loaded if global version changed.
        /// </summary>
        /// <returns></returns>
        public LoadAssetBundle SetGlobalVersion()
        {
            // Only the last Hash128 component carries the version. For example, global version 5
            // gives (0,0,0,5); raising it to 6 misses the cache and downloads again.
            bundle_hash = new Hash128(0, 0, 0, OBTAVELSettings.settings.global_assets_version);
            return this;
        }

        /// <summary>
        /// Custom hash version. Bundle should reload after changed
        /// </summary>
        public LoadAssetBundle SetVersion(uint version)
        {
            bundle_hash = new Hash128(0, 0, 0, version);
            return this;
        }

        public LoadAssetBundle SetHash(Hash128 hash)
        {
            bundle_hash = hash;
            return this;
        }

        public LoadAssetBundle SetWaitNetworkReachable(bool is_wait_connection)
        {
            allow_wait_connection = is_wait_connection;
            return this;
        }

        public LoadAssetBundle AllowUpdateApp(bool allow)
        {
            allow_update_app_dialogue = allow;
            return this;
        }

        public LoadAssetBundle AllowRestartAfterError(bool allow)
        {
            allow_restart_after_error = allow;
            return this;
        }

        /// <summary>
        /// Clear all cached bundles.
        /// </summary>
        public LoadAssetBundle ClearAllCachedVersions()
        {
            // The cache is keyed by the file name part of the URL, so this clears every version of
            // that file.
            Caching.ClearAllCachedVersions(Path.GetFileName(bundle_url));
            return this;
        }

        /// <summary>
        /// The done flags are reset first, so a finished loader can run again for the new address.
        /// </summary>
        internal LoadAssetBundle SetURL(string url)
        {
            Reset();
            identifier = url;
            return this;
        }

        /// <summary>
        /// Reports 1 once done, the live operation's progress during a load, and 0 before a load
        /// starts.
        /// </summary>
        public override float progress
        {
            get
            {
                if (isDone)
                    return 1;

                if (load_operation != null)
                    return load_operation.progress;

                return 0;
            }
        }

        /// <summary>
        /// Drops every subscriber and the pause handler, so disposed loaders neither call back nor
        /// log pauses.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            OnLoadDone = null;
            ApplicationEventAgent.OnPause -= ApplicationPauseAgent_Event;
        }

        public bool IsCached()
        {
            return Caching.IsVersionCached(bundle_url, bundle_hash);
        }

        protected override IEnumerator GetInstruction()
        {
            // An unset hash defaults to the global assets version.
            if (bundle_hash.Equals(default(Hash128)))
                SetGlobalVersion();

            if (IsValidURL())
            {
                // The cached flag decides whether network waiting, the pause hook, analytics and
                // Content-Length reading happen at all.
                bool is_cached_version = IsCached();

                if (BundlesManager.settings.debug_mode)
                    Debug.Log("LoadAssetBundle Start URL: " + bundle_url + " Cached: " + is_cached_version);

                if (!is_cached_version)
                {
                    // StillWaitReachable is passed along; it turns false once waiting is
                    // disallowed or the loader is done.
                    yield return NetworkReachabilityHandler.WaitAllowLoading(StillWaitReachable);
                    ApplicationEventAgent.OnPause += ApplicationPauseAgent_Event;
                    AnalyticsManager.LogEvent(AnalyticsEvents.FileDownload, "Download Started: AssetBundle");
                }

                // One request per pass. isDone is checked every frame, so a completion set from
                // outside aborts the running request.
                while (!isDone)
                {
                    // The using block disposes each attempt's request before any retry delay.
                    using (UnityWebRequest webRequest = UnityWebRequestAssetBundle.GetAssetBundle(bundle_url, bundle_hash))
                    {
                        load_operation = webRequest.SendWebRequest();

                        while (!load_operation.isDone && !isDone)
                        {
                            yield return null;
                            if (!is_cached_version)
                            {
                                // The header is read until a non-zero length is parsed; a missing
                                // or invalid header leaves it at 0.
                                if (content_length == 0)
                                    long.TryParse(webRequest.GetResponseHeader("Content-Length"), out content_length);

                                HandleNotReachableMessage();
                            }
                        }

                        if (isDone)
                        {
                            webRequest.Abort();
                            break;
                        }

                        if (webRequest.isNetworkError || webRequest.isHttpError)
                        {
                            // Fail-fast case: the warning is logged and subscribers get null with
                            // no retry.
                            if (!allow_restart_after_error || IsEditorOrStandalone())
                            {
                                Debug.LogWarning("LoadAssetBundle: " + webRequest.error + "|Code:" + webRequest.responseCode);
                                OnLoadDoneReturn(null);
                                break;
                            }

                            // Records the error and falls through to the retry decision after the
                            // using block.
                            HandleErrorMessage(webRequest.error + "|Code:" + webRequest.responseCode);
                        }
                        else
                        {
                            var assetBundle = DownloadHandlerAssetBundle.GetContent(webRequest);
                            if (assetBundle)
                            {
                                WarningPanel.Hide();
                                ApplicationEventAgent.OnPause -= ApplicationPauseAgent_Event;
                                OnLoadDoneReturn(assetBundle);
                                if (!is_cached_version)
                                {
                                    AnalyticsManager.LogEvent(AnalyticsEvents.FileDownload, "Download Done: AssetBundle");
                                    // After a fresh download, older cached versions of this file
                                    // are removed, leaving only the current hash.
                                    Caching.ClearOtherCachedVersions(Path.GetFileName(bundle_url), bundle_hash);
                                }
                                break;
                            }
                            else if (webRequest.responseCode == 404)
                            {
                                // A 404 with no bundle is treated as a missing version rather than
                                // a transient error.
                                ApplicationEventAgent.OnPause -= ApplicationPauseAgent_Event;
                                ServiceMessage.Hide(0);

                                if (!allow_update_app_dialogue || IsEditorOrStandalone())
                                    OnLoadDoneReturn(null);
                                else
                                {
                                    WarningPanel.ShowUpdateApplication();
                                    // After the update panel is shown, the endless yield keeps the
                                    // coroutine alive without completing or retrying, so
                                    // subscribers are never called.
                                    AnalyticsManager.LogEvent(AnalyticsEvents.FileDownload, "Download Canceled: AssetBundle not found version " + OBTAVELSettings.settings.global_assets_version);
                                    //prevent update downling datas.
                                    while (true)
                                        yield return null;
                                }
                                break;
                            }
                            else
                            {
                                // The response arrived but held no bundle. This is recorded like
                                // an error and retried.
                                HandleErrorMessage("Impossible unzip bundle |Code:" + webRequest.responseCode);
                            }
                        }
                    }

                    // Reached only after a failed attempt. Example on mobile with default flags:
                    // an HTTP 500 is logged to analytics, followed by a 3-second wait and a retry;
                    // a second failure then shows the try-later dialog.
                    if (!allow_wait_connection || IsEditorOrStandalone())
                    {
                        OnLoadDoneReturn(null);
                        break;
                    }

                    yield return new WaitForSeconds(3);
                }
                // Runs on every exit from the URL branch, so the pause hook never outlives the
                // download.
                ApplicationEventAgent.OnPause -= ApplicationPauseAgent_Event;
            }
            else
            {
                if (BundlesManager.settings.debug_mode)
                    Debug.Log("LoadAssetBundle Start local: " + bundle_url);

                // Non-URL identifiers are treated as local file paths and loaded with no version
                // check or retry.
                load_operation = AssetBundle.LoadFromFileAsync(bundle_url);

                while (!load_operation.isDone)
                    yield return null;

                OnLoadDoneReturn(((AssetBundleCreateRequest)load_operation).assetBundle);
            }
            // Clearing the operation makes progress fall back to isDone or 0.
            load_operation = null;
        }

        /// <summary>
        /// Unlike CallLoadDoneEvent, this keeps the subscribers. With no subscriber, a loaded
        /// bundle is only reported as an error.
        /// </summary>
        protected void OnLoadDoneReturn(AssetBundle assetBundle)
        {
            if (OnLoadDone == null)
            {
                Debug.LogError("LoadAssetBundle: Download '" + (assetBundle ? assetBundle.name : "null") + "' has no receiver for OnComplete callback. Is left in memory permanently. It is strongly recommended to manage the downloaded AssetBundles for free resources.");
            }
            else
                OnLoadDone(assetBundle);
        }

        /// <summary>
        /// Fires at most once per subscription set because the event is cleared right after.
        /// </summary>
        internal void CallLoadDoneEvent(AssetBundle bundle)
        {
            if (OnLoadDone != null)
            {
                OnLoadDone(bundle);
                OnLoadDone = null;
            }
        }

        internal LoadAssetBundle Reset()
        {
            isDone = false;
            loadPrepared = false;
            return this;
        }

        /// <summary>
        /// The pause log carries the last recorded error, or "no errors." when none has happened.
        /// </summary>
        void ApplicationPauseAgent_Event(bool is_pause)
        {
            string pause_log = "Download " + (is_pause ? "paused: " : "unpaused: ");
            if (string.IsNullOrEmpty(last_error))
                pause_log += "no errors.";
            else
                pause_log += last_error;

            AnalyticsManager.LogEvent(AnalyticsEvents.FileDownload, pause_log);
        }

        bool StillWaitReachable()
        {
            return allow_wait_connection && !isDone;
        }

        /// <summary>
        /// Only runs while no error is recorded. It shows the wait-for-connection panel when
        /// offline and hides the panel once connectivity returns.
        /// </summary>
        void HandleNotReachableMessage()
        {
            if (string.IsNullOrEmpty(last_error))
            {
                if (WarningPanel.IsShown)
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                        WarningPanel.Hide();
                }
                else if (Application.internetReachability == NetworkReachability.NotReachable)
                    WarningPanel.Show(NetworkReachabilityHandler.LangTextWaitNetworcConnection(), true);
            }
        }

        /// <summary>
        /// The first error goes only to analytics. Any later error shows the try-later panel, whose
        /// accept button quits the application.
        /// </summary>
        void HandleErrorMessage(string new_error)
        {
            Debug.LogError("LoadAssetBundle: " + new_error + ". URL: " + bundle_url);

            if (string.IsNullOrEmpty(last_error))
                AnalyticsManager.LogEvent(AnalyticsEvents.FileDownload, "Download EROR: AssetBundle " + new_error);
            else
            {
                WarningPanel.ShowWarningTryLater(true).OnAccept(Application.Quit, true);
            }
            last_error = new_error;
        }

        /// <summary>
        /// Only the editor and the Windows and macOS players count here. All of them skip retries
        /// and dialogs.
        /// </summary>
        bool IsEditorOrStandalone()
        {
            if (Application.isEditor) return true;

            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                    return true;
            }
            return false;
        }
    }
}
