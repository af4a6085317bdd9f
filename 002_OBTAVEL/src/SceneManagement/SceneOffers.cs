/*
 * Adds to SceneLoaderBase a list of ISceneOffer objects that CheckAllOffers consults to decide
 * whether a scene switch continues at once or waits for an ad to close. The list is filled lazily:
 * by reflection, with an instance of every class marked with InitializeSceneOfferAttribute in
 * Assembly-CSharp, and then with offers added through AddOffer. Offers are sorted by priority and
 * tried from the highest, and invalid ones are removed as they are met. SleeplessSceneBaseOffer
 * uses the same interface to set the screen sleep timeout for the target scene and never claims
 * the switch.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Classes with this attribute are created through a parameterless constructor when the offer
	/// list is first built.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class InitializeSceneOfferAttribute : System.Attribute {

		public InitializeSceneOfferAttribute()
		{
		}
	}

	public partial class SceneLoaderBase
	{
		static List<ISceneOffer> offers_list;
		//----------------------------------------------------------------------------//
		
		#region SceneOffers

		public static void AddOffer(ISceneOffer offer)
		{
			// Empty offers are never stored. IsEmpty may also act, as SleeplessSceneBaseOffer's
			// does.
			if (offer.IsEmpty())
				return;

			// The reflected offers are loaded before the first add, so a later lazy load cannot
			// skip them.
			if (offers_list == null)
				InitializeSceneOffers(); // Рефлексией добавляем все публичные критерии, кроме выключенных

			if (!offers_list.Contains(offer))
				offers_list.Add(offer);
		}

		public static void RemoveOffer(ISceneOffer offer)
		{
			if (offers_list != null)
				offers_list.Remove(offer);
		}

		public static void RemoveOffers<T>() where T : ISceneOffer
		{
			if (offers_list == null)
				return;

			// Walks backwards so RemoveAt does not shift entries that are not yet checked.
			for (int j = offers_list.Count - 1; j >= 0; j--)
				if (offers_list[j] is T)
					offers_list.RemoveAt(j);
		}

		public static T FindOffer<T>() where T : ISceneOffer
		{
			if (offers_list == null)
				InitializeSceneOffers();

			for (int j = 0; j < offers_list.Count; j++) {
				if (offers_list[j] is T)
					return (T)offers_list[j];
			}

			return default(T);
		}

		static void InitializeSceneOffers()
		{
			offers_list = new List<ISceneOffer>(4);
			InitializeSceneOffers(System.AppDomain.CurrentDomain.Load("Assembly-CSharp"));
		}

		static void InitializeSceneOffers(Assembly assembly)
		{
			var offer_type = typeof(InitializeSceneOfferAttribute);
			var types = assembly.GetTypes();
			for (int i = 0, len = types.Length; i < len; i++) {
				// Inherited attributes are not counted. A type that cannot be created is logged
				// and skipped.
				if (types[i].GetCustomAttributes(offer_type, false).Length > 0) {
					try {
						ISceneOffer offer = (ISceneOffer)System.Activator.CreateInstance(types[i]);
						if (!offer.IsEmpty())
							offers_list.Add(offer);                               // Рефлексией добавляем все публичные критерии
					}
					catch (System.Exception ex) {
						Utils.LogException(ex, "SceneLoader: create offer error");
					}

				}
			}
		}

		internal static OfferReply CheckAllOffers()
		{
			if (offers_list == null)
				InitializeSceneOffers();

			if ( offers_list.Count > 0 ) {
				// Sorting is ascending and the loop runs from the end, so the highest priority is
				// tried first. With priorities 1, 5 and int.MaxValue, a SleeplessSceneBaseOffer is
				// tried first.
				offers_list.Sort(SortByPriority); // Cортируем услоаия по приоритету
				string cur_scene = GetCurrentSceneName();
				string target_scene = _target_scene; // Получаем имя сцены перехода

				for (int i = offers_list.Count - 1; i >= 0; i--) {
					// An invalid offer is removed in the loop; walking backwards keeps that
					// removal from skipping entries.
					if (offers_list[i].IsValid()) {
						OfferReply offer_reply = OfferReply.Skipped;
						try {
							offer_reply = offers_list[i].TryShow(cur_scene, target_scene);
						}
						catch (System.Exception ex) {
							Utils.LogException(ex, "SceneLoader: offer error");
						}
						switch (offer_reply) { // В зависимости от состояния Advertising блока, выстривает или идём далше
							// ShownNoAds resumes the switch at once and records the target as
							// suspended. ShowWithAds returns without resuming, leaving that to the
							// ad-closed handlers added in StaticAwake. Any other reply moves on to
							// the next offer.
							case OfferReply.ShownNoAds:
								suspended_scene = target_scene;
								ContinueSwitchSceneAfterAd();
								return OfferReply.ShownNoAds;
							case OfferReply.ShowWithAds:
								suspended_scene = null;
								return OfferReply.ShowWithAds;
						}
					} else
						offers_list.RemoveAt(i);
				}

			}
			// When no offer claims the switch, it continues at once.
			suspended_scene = null;
			ContinueSwitchSceneAfterAd();
			return OfferReply.Skipped;
		}


		static int SortByPriority(ISceneOffer x, ISceneOffer y)
		{
			return x.priority.CompareTo(y.priority);
		}

		#endregion

		private static void ContinueSwitchSceneAfterAd()
		{
			// Does nothing when no transition is active, for example when an ad closes outside a
			// transition.
			if (IsLoadingLevel())
				transition_handler.ContinueSwitchSceneAfterAd();
		}
	}

	public abstract class SleeplessSceneBaseOffer : ISceneOffer
	{
		public abstract HashSet<string> ScenesList();

		/// <summary>
		/// The highest possible priority, so this offer is checked before all others.
		/// </summary>
		public int priority { get { return int.MaxValue; } }
		public virtual bool IsNeverSleepScreen() { return false; }

		public bool IsValid()
		{
			// With no scenes listed, the timeout is reset and the offer reports invalid, so
			// CheckAllOffers removes it.
			if (ScenesList() == null || ScenesList().Count == 0) {
				SetSleepTimeout(false);
				return false;
			}
			return true;
		}

		public bool IsEmpty()
		{
			// When the whole game should never sleep, the setting is applied here and the offer is
			// never added.
			if (IsNeverSleepScreen()) {
				SetSleepTimeout(true);
				return true;
			}
			return false;
		}

		public OfferReply TryShow(string current_scene, string target_scene)
		{
			// Reloading the current scene leaves the timeout unchanged.
			if (target_scene != current_scene) {
				bool neverSleep = IsNotSleep(target_scene);
				SetSleepTimeout(neverSleep);
			}
			return OfferReply.Skipped;
		}       

        public virtual bool IsNotSleep(string target_scene)
        {
			return ScenesList().Contains(target_scene);
		}
        public static void SetSleepTimeout(bool neverSleep)
        {
			// A scene that is not listed gets a 60-second sleep timeout.
			Screen.sleepTimeout = neverSleep?SleepTimeout.NeverSleep : 60;
		}
	   
        public string OfferScene()
        {
            return null;
        }

        ICollection<string> ISceneOffer.ScenesList()
        {
			return ScenesList();
		}
    }
}
