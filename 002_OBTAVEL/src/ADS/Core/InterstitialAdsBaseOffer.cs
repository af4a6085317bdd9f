/*
 * A scene-transition offer that tries an interstitial when leaving a scene. TryShow checks
 * CanBeShown and then asks ManagerGoogle.ShowInterstitial. Only when that succeeds does it run
 * both hooks and report ShowWithAds; otherwise it reports Skipped.
 */
using System.Collections.Generic;
using OBTAVEL;
using OBTAVEL.SceneManagement;

namespace OBTAVEL.ADS.Core
{
    public abstract class InterstitialAdsBaseOffer : ISceneOffer
    {
        public int priority
        {
            get { return -300; }
        }

        ICollection<string> ISceneOffer.ScenesList()
        {
            return ScenesList();
        }

        public OfferReply TryShow(string current_scene, string target_scene)
        {
            bool can_show = CanBeShown(current_scene);
            if (can_show)
            {
                if (ManagerGoogle.ShowInterstitial(IsShowHomeAds(current_scene), IsForceShow(current_scene)))
                {
                    // Both hooks run, OnShow first and then the obsolete OnShowDialog, so
                    // subclasses that override either one still get called.
                    OnShow(current_scene);
                    OnShowDialog(current_scene, target_scene);
                    return OfferReply.ShowWithAds;
                }
            }

            return OfferReply.Skipped;
        }

        public abstract HashSet<string> ScenesList();

        public virtual bool CanBeShown(string current_scene)
        {
            var set = ScenesList();
            // ScenesList acts as a set of exclusions. Null allows every scene, a listed current
            // scene blocks, and listing none_scene blocks while that scene is active. && binds
            // tighter than ||, so the null test stands alone.
            return set == null || !set.Contains(current_scene) && !(set.Contains(SceneLoaderBase.none_scene) && SceneLoaderBase.IsSceneActive(SceneLoaderBase.none_scene));
        }

        public virtual bool IsShowHomeAds(string current_scene)
        {
            return false;
        }

        public virtual bool IsForceShow(string current_scene)
        {
            return false;
        }

        protected virtual void OnShow(string current_scene) {}

		[System.Obsolete("Renamed to OnShow")]
		protected virtual void OnShowDialog(string current_scene, string target_scene) {}

        /// <summary>
        /// Offers no scene of its own, is never empty and is always valid.
        /// </summary>
        string ISceneOffer.OfferScene()
        {
            return null;
        }

        bool ISceneOffer.IsEmpty()
        {
            return false;
        }

        bool ISceneOffer.IsValid()
        {
            return true;
        }
        
    }
}
