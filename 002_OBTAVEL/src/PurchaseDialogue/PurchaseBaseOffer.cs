/*
 * A scene offer at priority 200, allowed only once billing is initialized and the named product is
 * not yet bought; a purchase success or failure returns to the suspended scene.
 */
namespace OBTAVEL.PurchaseDialogue {
  using OBTAVEL.Extensions;
  using OBTAVEL.IAP;
  using OBTAVEL.SceneManagement;

  public abstract class PurchaseBaseOffer : SceneOfferBase {
    static PurchaseBaseOffer current;

    protected PurchaseBaseOffer() {
      if(current == null) {
        // Only the first instance adds these handlers; they read the static current, so they
        // always act on the newest offer.
        BillingManagerBase.OnPurchaseSucceded += prop => current.ReturnToSuspendedScene();
        BillingManagerBase.OnPurchaseFailure += () => current.ReturnToSuspendedScene();
      }
      current = this;
    }

    public override int priority { get { return 200; } }

    public override bool CanBeShown(string current_scene) {
      return BillingManagerBase.IsInitialized && !BillingManagerBase.IsProductPurchased(ProductProperties.admob_product_name) && base.CanBeShown(current_scene);
    }
  }
}
