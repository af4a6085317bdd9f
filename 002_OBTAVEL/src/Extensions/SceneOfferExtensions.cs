/*
 * Leaves an offer scene for the suspended scene, but only when the offer is active, a suspended
 * scene is known and no load is running.
 */
namespace OBTAVEL.Extensions {
  using OBTAVEL.SceneManagement;

  public static class SceneOfferExtensions {
    public static void ReturnToSuspendedScene(this SceneOfferBase offer) {
      string scene = SceneLoaderBase.GetSuspendedSceneName();
      if(SceneLoaderBase.IsSceneActive(offer.OfferScene()) && !string.IsNullOrEmpty(scene) && !SceneLoaderBase.IsLoadingLevel())
        SceneLoaderBase.SwitchToScene(scene);
    }
  }
}
