namespace OBTAVEL.SceneManagement {
  using System.Collections.Generic;

  public enum OfferReply {
    ShownNoAds,
    ShownRewared,
    Skipped,
    Canceled
  }

  public interface ISceneOffer {

    int priority { get; }
    /// <summary> Scene of offer</summary>
    string OfferScene();
    /// <summary>List of scenes from where will be handled transitions to Offer scene</summary>
    ICollection<string> ScenesList();

    string target_scene { get; }
    bool IsValid();
    bool IsEmpty();
    bool CanBeShown(string current_scene);
    float Interval(string current_scene);
  }
}
