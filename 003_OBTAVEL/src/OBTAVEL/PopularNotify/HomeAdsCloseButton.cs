/*
 * An offer close button bound to HomeAdsOffer, returning to its suspended scene.
 */
using OBTAVEL.SceneManagement;

namespace OBTAVEL.PopularNotify {
	public class HomeAdsCloseButton : OfferCloseButton<HomeAdsOffer> {
	}
}
