/*
 * Scene offers are tried on scene transitions and answer with an OfferReply. Default interface
 * members supply the target scene from SceneLoaderBase, allow every scene and use a zero interval.
 * A class with its own public CanBeShown(string) replaces that default.
 */
using System.Collections.Generic;

namespace OBTAVEL
{
    public enum OfferReply : byte
    {
        Skipped = 0,
        ShownNoAds = 1,
        ShowWithAds = 2,
        ShownRewared = 3,
        Canceled = 4,
        /// <summary>
        /// Pass shares the value 0 with Skipped, so the two compare equal.
        /// </summary>
        Pass = Skipped
    }
    
    public interface ISceneOffer
    {
        bool IsEmpty();

        bool IsValid();

        int priority { get; }

        OfferReply TryShow(string current_scene, string target_scene);

        /// <summary>List of scenes from where will be handled transitions to Offer scene</summary>
        ICollection<string> ScenesList();

        /// <summary> Scene of offer</summary>
        string OfferScene();

        string target_scene { get { return SceneManagement.SceneLoaderBase.GetTargetSceneName(); } }

        bool CanBeShown(string current_scene) { return true; }

        float Interval(string current_scene) { return 0; }
    }
}
