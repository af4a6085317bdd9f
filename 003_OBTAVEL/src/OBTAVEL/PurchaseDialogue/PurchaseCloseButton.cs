/*
 * An offer close button bound to PurchaseOffer, returning to its suspended scene.
 */
using OBTAVEL.SceneManagement;

namespace OBTAVEL.PurchaseDialogue {
	public class PurchaseCloseButton : OfferCloseButton<PurchaseOffer> {
	}
}
