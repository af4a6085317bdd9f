using System.Collections.Generic;

namespace OBTAVEL
{
    public enum OfferReply : byte
    {
        Skipped = 0,
        ShownNoAds = 1,
        ShowWithAds = 2
    }
    
    public interface ISceneOffer
    {
        bool IsEmpty();

        bool IsValid();

        int priority { get; }

        OfferReply TryShow(string current_scene, string target_scene);

        ICollection<string> ScenesList();

        string OfferScene();
    }
}
