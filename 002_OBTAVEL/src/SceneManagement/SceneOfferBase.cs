/*
 * Base for scene offers, a scene that may be inserted into a transition when the player leaves one
 * of the listed scenes. TryShow gets the current and target scenes; showing redirects the loader's
 * target to the offer scene. When the offer scene itself is being left, OnClose records the time,
 * which holds back the next show for Interval seconds. Subclasses supply the priority, the offer
 * scene and the scene list.
 */
namespace OBTAVEL.SceneManagement {
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.SceneManagement;

  public abstract class SceneOfferBase : ISceneOffer {

    public string target_scene { get { return SceneLoaderBase.GetTargetSceneName(); } }

    #region ISceneOffer
    public abstract int priority { get; }
    public abstract string OfferScene();
    public abstract HashSet<string> ScenesList();

    ICollection<string> ISceneOffer.ScenesList() { return ScenesList(); }

    public virtual bool IsValid() { return true; }
    public virtual bool IsEmpty() { return IsInvalidScenesList(ScenesList()) || IsInvalidOfferScene(OfferScene()); }
    /// <summary>
    /// By default an offer needs some network connection and the current scene in its list.
    /// </summary>
    public virtual bool CanBeShown(string current_scene) { return Application.internetReachability != NetworkReachability.NotReachable && ScenesList().Contains(current_scene); }
    public virtual float Interval(string current_scene) { return 60; }

    /// <summary>
    /// Starts at float.MinValue so the first show is never held back by the interval.
    /// </summary>
    protected float last_show_time = float.MinValue;

    public OfferReply TryShow(string current_scene, string target_scene) {
      OfferReply reply = OfferReply.Skipped;
      // A transition aimed straight at the offer scene is rejected with an error and skipped.
      if(target_scene == OfferScene()) {
        Debug.LogError("You can't call transition to " + OfferScene() + "! You must configure offer handler in CustomSettings scripts.");
      } else if(current_scene.Equals(OfferScene())) {
        reply = OnClose();
      } else if(!current_scene.Equals(target_scene)) {
        if(IsDelayShowPassed(current_scene) && CanBeShown(current_scene))
          reply = OnShow(current_scene);
      }
      return reply;
    }

    public bool IsDelayShowPassed(string current_scene) {
      // With the default 60-second interval and a close at time 100, shows are allowed again once
      // Time.time exceeds 160.
      return Time.time > last_show_time + Interval(current_scene);
    }

    public virtual OfferReply OnShow(string current_scene) {
      SceneLoaderBase.SetTargetScene(OfferScene());
      return OfferReply.ShownNoAds;
    }

    public virtual OfferReply OnClose() {
      last_show_time = Time.time;
      return OfferReply.Skipped;
    }

    #endregion ISceneOffer

    public bool IsInvalidOfferScene(string scene_name) { return string.IsNullOrEmpty(scene_name) || scene_name.Equals("None") || !SceneExistInBuild(scene_name); }

    public bool IsInvalidScenesList(HashSet<string> scenes_list) {
      return scenes_list == null || scenes_list.Count == 0;
    }

    bool SceneExistInBuild(string scene_name) {
      // In the editor outside play mode every scene counts as present, so validation does not
      // disable offers there.
      if(Application.isEditor && !Application.isPlaying) return true; // trigger after save and reload domain
      bool exist = Application.CanStreamedLevelBeLoaded(scene_name);
      if(!exist && Debug.isDebugBuild)
        Debug.LogError(GetType().Name + ": scene " + OfferScene()
          + " in build not found and offer logic is disabled.");
      return exist;
    }
  }
}
