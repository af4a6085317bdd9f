/*
 * A scene offer at priority 300, allowed when RateMeModule judges the evaluation valid; showing it
 * opens the rating dialogue with sound, and closing that dialogue returns to the suspended scene.
 */
using OBTAVEL;
using OBTAVEL.Extensions;
using OBTAVEL.SceneManagement;

namespace RateMePlugin
{
	public abstract class RataMeBaseOffer : SceneOfferBase
	{
		private static RataMeBaseOffer current;

		protected RataMeBaseOffer()
		{
			if(current == null)
			{
				RateMeModule.OnCloseDialogue += rated => current.ReturnToSuspendedScene();
			}
			current = this;
		}

		public override int priority { get { return 300; } }

		public override bool CanBeShown(string current_scene)
		{
			return RateMeModule.IsValidEvaluation() && base.CanBeShown(current_scene);
		}

		public override OfferReply OnShow(string current_scene)
		{
			RateMeModule.ShowDialogue(true, true, true);
			RateMeModule.PlaySound(true);
			return base.OnShow(current_scene);
		}
	}
}
