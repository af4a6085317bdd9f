/*
 * Wraps one asset bundle described by a PathInfo and creates a LoadAssetBundle loader the first
 * time one is needed. Every load request goes through PrepareLoadAction, which hooks
 * OnBundleLoaded onto the loader. That callback swaps in the new bundle, raises eachLoad and then
 * drops the loader, so OnNextLoad handlers last for one load while OnEachLoad handlers persist.
 * When the settings enable hash checks, each new loader or URL change fetches the main manifest
 * and applies this bundle's hash. Scene-driven loading and unloading runs through
 * InitDependentLogic and the ISceneOffer members, and equality and hashing depend on the path
 * alone.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using static Languages;

namespace OBTAVEL.AssetBundles {

	/// <summary>
	/// Bit flags read from the manifest_state setting; Disabled has its own bit (1) rather than
	/// zero, and CheckAll is 2 | 4 = 6.
	/// </summary>
	[Serializable]
	[Flags]
	public enum ManifestLogic{
		Disabled = 1<<0,
		CheckLanguages = 1<<1,
		CheckHashVersion = 1<<2,
		CheckAll = CheckLanguages | CheckHashVersion,
	}

    [Serializable]
	public class ManagedBundle: IDisposable, ISceneOffer {
		private const string debug_prefix = "ManagedBundle: ";

		/// <summary>
		/// Runtime only; null whenever no bundle is held.
		/// </summary>
		[NonSerialized] private AssetBundle bundle;
		/// <summary>
		/// Exists only from the first request until a successful load or AbortLoad, both of which
		/// set it back to null.
		/// </summary>
		private LoadAssetBundle loader;
        public PathInfo path;

		//AutoLoad info
        public string[] dependentScenesArray;
        public bool dependentAllScenes;
        public bool localized;
	    public bool awakePrepare;
        public bool unloadOnOtherScenes;

		/// <summary>
		/// Stays subscribed across every load, unlike OnLoadDone handlers, which are lost when the
		/// loader is discarded.
		/// </summary>
		public event Action<AssetBundle> eachLoad;
		public ManagedBundle(){
            dependentScenesArray = new string[0];
		}
		
		public ManagedBundle(PathInfo path): this(){
			this.path = path;
		}

		//MARK: public
		public bool isLoaded {
			// Compares by reference, skipping Unity's overloaded null check, so this stays true
			// until Unload clears the field.
			get {return (object)bundle != null;}
		}
		
		public float progress {
			get {
				if (loader == null){
					// With no loader there is no partial progress: 1 if a bundle is held, else 0.
					return isLoaded ? 1 : 0;
				}
				return loader.progress;
			}
		}
		
		public string name {
			get {
				// Without a loader the name comes from path.postfix: a localized bundle gets the
				// current language prefixed, and a non-localized one keeps only the part after the
				// last '/', so "ui/menu" gives "menu". With a loader it is the file name of the
				// loader's identifier.
				if (loader == null){
					var name = path.postfix;
					if (localized){
						name = LocalizationManager.GetLanguage().ToString() + name;
					} else {
						var last_idx = name.LastIndexOf('/');
						if (last_idx >= 0){
							return name.Remove(0, last_idx + 1);
						}
					}
					return name;
				}
				return Path.GetFileName(loader.identifier);
			}
		}

		public ILoadable GetLoader(){
            return PrepareLoader();
		}

		[Obsolete("Renamed to OnNextLoad()")]
		public ManagedBundle OnComplete(Action<AssetBundle> callback){
			return OnNextLoad(callback);
		}

		public ManagedBundle OnNextLoad(Action<AssetBundle> callback){
			// Attaches to the current loader, which is discarded after a successful load, so the
			// callback fires for that one load only.
			PrepareLoader().OnLoadDone += callback;
			return this;
		}

		[Obsolete("Renamed to UnsubscripteNextLoad()")]
		public ManagedBundle Unsubscripted(Action<AssetBundle> callback){
			return UnsubscribeNextLoad(callback);
		}

		public ManagedBundle UnsubscribeNextLoad(Action<AssetBundle> callback){
			// With no loader there is nothing subscribed to remove.
			if (loader != null)
            {
                loader.OnLoadDone -= callback;
			}
			return this;
		}
		public ManagedBundle OnEachLoad(Action<AssetBundle> callback){
			eachLoad += callback;
			return this;
		}

		public ManagedBundle WaitNetworkReachable(bool wait_connection){
			PrepareLoader().allow_wait_connection = wait_connection;
			return this;
		}
		
		public ManagedBundle AllowUpdateApp(bool allow){
			PrepareLoader().allow_update_app_dialogue = allow;
			return this;
		}
		
		public ManagedBundle AllowRestartAfterError(bool allow){
			PrepareLoader().allow_restart_after_error = allow;
			return this;
		}
		
		public ManagedBundle SetHash(Hash128 hash){
			PrepareLoader().SetHash(hash);
			return this;
		}

		public void SetHash(AssetBundleManifest manifest){
			if ((object)manifest != null){
				// PrepareLoader runs first, so name here is the file name of the loader's
				// identifier.
				PrepareLoader().SetHash(manifest.GetAssetBundleHash(name));
			}	
		}

		public ManagedBundle SetTargetLang(Language target){
			// Creates the loader for this language's URL or retargets an existing one; either way
			// the hash is fetched again when hash checks are on.
			PrepareLoader(path.Path(target));
			return this;
		}

		public bool IsCached(){
			var cached = PrepareLoader().IsCached();
            if (BundlesManager.settings.debug_mode){
				Debug.Log($"{debug_prefix}Cached {cached}");
            }	
			return cached;
        }

		public bool IsCached(Language target, Hash128 hash){
			// Asks Unity's cache about this language's URL and hash directly, without creating a
			// loader.
			var cached = Caching.IsVersionCached(path.Path(target), hash);
            if (BundlesManager.settings.debug_mode){
				Debug.Log($"{debug_prefix}Cached {cached}");
            }
            return cached;
        }

		//MARK: internal - WARNING: Deprecated
		internal void InitDependentLogic(){
            // Bundles for all scenes always join the scene loader; scene-listed ones register as
            // an offer and join only when the target scene is in their list.
            if (dependentAllScenes){
				PrepareLoadAction();
				SceneManagement.SceneLoaderBase.AddLoadable(loader);
				return;
			}
			if (dependentScenesArray != null && dependentScenesArray.Length > 0){
				SceneManagement.SceneLoaderBase.AddOffer(this);
				if (ScenesList().Contains(SceneManagement.SceneLoaderBase.GetTargetSceneName())){
					PrepareLoadAction();
					SceneManagement.SceneLoaderBase.AddLoadable(loader);
				}
			}
			return;
		}

        internal bool IsNeedPrepareLoad(){
            // True only for an unloaded bundle that is not for all scenes and has awakePrepare
            // set, unless it unloads on other scenes, has a scene list and is already cached.
            return 	!dependentAllScenes && awakePrepare && !isLoaded && (!unloadOnOtherScenes || dependentScenesArray == null || dependentScenesArray.Length == 0 || !IsCached());
		}

		//Simple Load
		public ManagedBundle LoadForNextScene(){
			if (PrepareLoadAction()){
				loader.LoadForNextScene();
			}
			return this;
		}
		
		public ManagedBundle LoadAsync(){
			if (PrepareLoadAction()){
				loader.LoadAsync();
			}
			return this;
		}
		
		public ManagedBundle LoadOnZeroScene(){
			if (PrepareLoadAction()){
				loader.LoadOnZeroScene();
			}
			return this;
		}

		private bool PrepareLoadAction(){
			// If the same-named bundle is already held, the loader's done event is replayed with
			// it and false tells the caller not to start loading.
			if (isLoaded && bundle.name == name){
				if (loader != null){
					loader.CallLoadDoneEvent(bundle);
				}
				if (BundlesManager.settings.debug_mode){
					Debug.Log($"{debug_prefix}Already loaded {name}");
				}
				return false;
			}

			var action = new Action<AssetBundle>(OnBundleLoaded);
			if (loader == null){
				PrepareLoader();
			} else {
                // Removing before adding keeps a repeated request from subscribing OnBundleLoaded
                // twice; delegates built from the same method and target compare equal.
                loader.OnLoadDone -= action;
			}
            loader.OnLoadDone += action;
            if (BundlesManager.settings.debug_mode){
				Debug.Log($"{debug_prefix}Prepare loading {name}");
            }	
			return true;
		}

		//Disabling
		public void Unload(bool unloadAllLoadedObjects){
			if (isLoaded){
                if (BundlesManager.settings.debug_mode){
					Debug.Log($"{debug_prefix}Unload from memory {bundle}");
				}
				if (dependentAllScenes){
					Debug.LogWarning($"{debug_prefix}{bundle} is dependent all scenes but you call unload Bundle. You must Load again for use Assets in Bundle");
				}
				// Unloads the bundle, taking its loaded objects too when unloadAllLoadedObjects is
				// true, then drops the reference so isLoaded turns false.
				bundle.Unload(unloadAllLoadedObjects);
				bundle = null;
			}
		}

		public void AbortLoad(){
            if (loader != null)
            {
                loader.Dispose();
				loader = null;
            }
        }

        public void Dispose()
        {
			AbortLoad();
            Unload(false);
        }


        internal LoadAssetBundle PrepareLoader(string url = "") {
			if (loader == null) {
				// An empty URL falls back to ToString, the path for the current or default
				// language.
				loader = new LoadAssetBundle(url.Length == 0 ? ToString() : url);
				if (BundlesManager.settings.manifest_state.HasState(ManifestLogic.CheckHashVersion)){
					MainManifest.GetManifest(SetHash);
				}
			} else if (url.Length > 0){
				loader.SetURL(url);
				if (BundlesManager.settings.manifest_state.HasState(ManifestLogic.CheckHashVersion)){
					MainManifest.GetManifest(SetHash);
				}	
			}
			return loader;
		}

		private void OnBundleLoaded(AssetBundle bundle){
			if ((object)bundle == null) {
                if (BundlesManager.settings.debug_mode){
					Debug.Log($"{debug_prefix}OnBundleLoaded is Null");
				}
				return;
			}
			// Any previously held bundle is unloaded together with its loaded objects before the
			// new one takes its place.
			Unload(true);
			this.bundle = bundle;
			eachLoad?.Invoke(bundle);
			// Dropping the loader means the next request builds a fresh one, with no leftover
			// OnLoadDone handlers.
			loader = null;
            if (BundlesManager.settings.debug_mode){
				Debug.Log($"{debug_prefix}Loaded in memory {bundle}");
            }	
		}

        public bool TryLoadAsset<T>(string name, out T result) where T : UnityEngine.Object {
            if (isLoaded)
            {
				result = bundle.LoadAsset<T>(name);
				// A Unity Object converts to false when null, so a missing asset returns false.
				return result;
            }
            Debug.LogWarning($"{debug_prefix}TryLoadAsset can't find asset because Language bundle are not loaded.");
            result = null;
            return false;
        }

		//MARK: SceneManagement - Deprecated
		int ISceneOffer.priority { get { return 500;}}

		bool ISceneOffer.IsEmpty() {
			return dependentAllScenes || dependentScenesArray == null || dependentScenesArray.Length == 0;
		}

		bool ISceneOffer.IsValid() {
			return true;
		}

		OfferReply ISceneOffer.TryShow(string current_scene, string target_scene) {
			// Acts only on a real scene change: a held bundle is unloaded if it unloads on other
			// scenes and the target is not listed; a bundle not held is loaded if the target is
			// listed. It always passes.
			if (current_scene != target_scene){
				if (isLoaded){
					if (unloadOnOtherScenes && !ScenesList().Contains(target_scene)){
						Unload(false);
					}
				} else 
				if (ScenesList().Contains(target_scene)){
					LoadForNextScene();
				}
			}
			return OfferReply.Pass;
		}

		public ICollection<string> ScenesList(){
			return dependentScenesArray;		
		}

		string ISceneOffer.OfferScene(){
			return null;
		}

		public override string ToString () {
			// Localized bundles use the current language; all others use Language.Default.
			return path.Path(localized ? LocalizationManager.GetLanguage() : Language.Default);
		}

		//Python style Equality
		public override bool Equals (object obj)
		{
			var other = obj as ManagedBundle;
			if (other == null)
				return false;

			// Two wrappers are equal when their paths are equal, whatever their load state.
			return path == other.path;
		}

		public override int GetHashCode ()
		{
			return path.GetHashCode();
		}

		public static bool operator == (ManagedBundle bundle1, ManagedBundle bundle2) {
			// Casting to object avoids calling this operator again.
			var is_null1 = (object)bundle1 == null;
			var is_null2 = (object)bundle2 == null;

			if (is_null1 != is_null2) {
				return false;
			} else if (is_null1){
				return true;
			}
			return bundle1.path == bundle2.path;
		}

		public static bool operator != (ManagedBundle bundle1, ManagedBundle bundle2) {
			return !(bundle1 == bundle2);
		}

    }

}
