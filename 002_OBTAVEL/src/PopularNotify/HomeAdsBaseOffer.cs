/*
 * A scene offer at priority 100 that a forced flag lets through once, ahead of the ad check and
 * base rules; showing it clears the flag.
 */
namespace OBTAVEL.PopularNotify {
  using OBTAVEL.SceneManagement;

  public abstract class HomeAdsBaseOffer : SceneOfferBase {
    protected bool is_force_show;

    protected HomeAdsBaseOffer(bool is_force_show) { this.is_force_show = is_force_show; }

    public override int priority { get { return 100; } }

    public override bool CanBeShown(string current_scene) {
      return is_force_show || (ManagerGoogle.IsAdmobEnabled() && base.CanBeShown(current_scene));
    }

    public override OfferReply OnShow(string current_scene) {
      is_force_show = false;
      return base.OnShow(current_scene);
    }
  }
}
