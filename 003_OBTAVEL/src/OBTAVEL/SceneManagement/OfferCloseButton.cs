using OBTAVEL.Extensions;

namespace OBTAVEL.SceneManagement {
	// The close button of an offer's scene: leads on to the scene the player was going to when the offer came in between.
	public abstract class OfferCloseButton<T> : ButtonClickHandler where T : SceneOfferBase {

		protected override void OnButtonClick() {
			SceneLoaderBase.FindOffer<T>().ReturnToSuspendedScene();
		}
	}
}
