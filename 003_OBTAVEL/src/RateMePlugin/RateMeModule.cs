/*
 * Drives the rate-the-app dialog from static state. A static constructor loads localized texts and
 * voice clips from Resources, reads the stored answer counters from PlayerPrefs and hooks the
 * static events of the star, rate and close buttons. ShowDialogue is the single entry point for
 * showing and hiding, and it allows a show only on Android or in the editor, while online, after
 * the cooldown and while the counters are under their limits. Star clicks set the shared positive
 * flag, and the rate and close handlers turn that flag into a counter increment, an optional store
 * page open, a hide through ShowDialogue and the OnCloseDialogue event. Dialog state, cooldown and
 * the playing voice are static, so there is one dialog for the whole app run.
 */
#region Using directives

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using OBTAVEL;
using OBTAVEL.Audio;

#endregion

namespace RateMePlugin
{
	/// <summary>
	/// Class contains methods for using dialog "Rate" on different conditions.
	/// 
	/// Dialog is not shown again after a positive rating,
	/// two negative answers or three closings.
    /// Do not shows if app is offline.
	/// </summary>
	public static class RateMeModule
    {
		#region Consts

        /// <summary>
        /// PlayerPrefs keys for the three answer counters. GetVal returns 0 for a missing key, so
        /// renaming a key forgets the stored count and can bring back a dialog that had already
        /// stopped.
        /// </summary>
        private const string closed_var = "RateMeModule:closed";
		private const string negative_var = "RateMeModule:negative";
		private const string positive_var = "RateMeModule:positive";

        /// <summary>
        /// Limits checked in IsValidEvaluation: the dialog stops after negative_limit negative
        /// answers or closed_limit closes, while a single positive answer stops it without any
        /// constant.
        /// </summary>
        private const int negative_limit = 2;
		private const int closed_limit = 3;

        #endregion

        #region Public Fields

        /// <summary>
        /// Indicates if user supported app with five stars.
        /// </summary>
        public static bool positive = false;

        #endregion

        #region Private Fields

        /// <summary>
        /// In-memory copies of the stored counters, loaded once in the static constructor and
        /// written back through SetVal on every change.
        /// </summary>
        private static int closed_val = 0;
		private static int negative_val = 0;
		private static int positive_val = 0;

		/// <summary>
		/// Cooldown in seconds of Time.time. last_time is the moment after which CanShow allows a
		/// new show; it starts at 0, so the first show only needs Time.time above 0.
		/// </summary>
		private static float time_interval = 60;
		private static float last_time = 0;

		/// <summary>
		/// Remembers how the dialog was shown, so a hide can undo it the same way: deactivate the
		/// prefab panel, or only change state for the scene version.
		/// </summary>
		private static DialogState is_shown = DialogState.Hided;

		/// <summary>
		/// Handle of the voice prompt, kept so PlaySound(false) can stop it when the dialog hides.
		/// </summary>
		private static PlayingSound playing_sound = null;

        #endregion

        #region Static Life Cycle

        /// <summary>
        /// The order matters: LoadResources must fill localised_data before any text or audio
        /// lookup, and GetVariables must load the counters before IsValidEvaluation is asked. Runs
        /// once, on the first access to any RateMeModule member.
        /// </summary>
        static RateMeModule()
        {
            InitializeAudio();
            LoadResources();
            GetVariables();
            Subscribe();
        }

        #endregion

        #region Private Methods

        private static void InitializeAudio()
        {

        }

        #endregion

        #region Localization

        /// <summary>
		/// Voices naming like rateme_AL
		/// AL is Languages.Language string value.
		/// Voice is representation of a persons opinion
		/// that after four or five stars rating a player are favoring
		/// asks to leave a review in the market store.
		/// If there is no voice for the language, the English voice is used.
		/// 
		/// Texts save in RateMeModuleRes/RateMeText file with format: Lang:VALUE
		/// Lang is Languages.Language string value.
		/// </summary>
		private const string clip_prefix = "rateme";

		/// <summary>
		/// Struct for load and save localization setting.
		/// </summary>
		public struct LocalisedData 
		{
			public AudioClip audio;
			public string txt;

			public LocalisedData(AudioClip a, string t) 
			{
				audio = a;
				txt = t;
			}

			public override string ToString () {
				string a = audio != null ? audio.name : "null";
				return "[audio = " + a + "], [txt = " + txt + "]";
			}
		}
			
		/// <summary>
		/// Localised data map.
		/// </summary>
		private static Dictionary<Languages.Language, LocalisedData> localised_data;

		private static void LoadResources() 
		{
			// A new map on each call. LoadTexts runs first and LoadSounds then merges clips into
			// the entries by language, so a language can end up with text only, audio only or
			// both.
			localised_data = new Dictionary<Languages.Language, LocalisedData>();
			LoadTexts();
			LoadSounds();
		}

		private static void LoadSounds() 
		{
			// Loads every AudioClip in the folder, but only names of the form prefix_Language are
			// used: "rateme_English" splits on '_' into "rateme" and "English" and fills the
			// English entry. A name with more parts uses only its second part.
			AudioClip[] clips = Resources.LoadAll<AudioClip>("RateMeModuleRes/");
			if(clips != null) 
			{
				for(int i = 0; i < clips.Length; i++) 
				{
					AudioClip clip = clips[i];
					string[] arr_name = clip.name.Split("_"[0]);
					if(arr_name.Length > 1 && arr_name[0].Equals(clip_prefix)) 
					{
						Languages.Language lang;
						if(System.Enum.TryParse(arr_name[1], out lang) && System.Enum.IsDefined(typeof(Languages.Language), lang)) 
						{
							if(localised_data.ContainsKey(lang)) 
							{
								// LocalisedData is a struct, so the indexer hands back a copy; the
								// copy is changed and written back, and without the write-back the
								// change would be lost.
								LocalisedData tmp = localised_data[lang];
								tmp.audio = clip;
								localised_data[lang] = tmp;
							} 
							else 
							{
								localised_data.Add(lang, new LocalisedData(clip, string.Empty));
							}
						}
					}
				}
			}
		}

		private static void LoadTexts () 
		{
			// Load RateMe texts data.
			TextAsset res = Resources.Load("RateMeModuleRes/RateMeText", typeof(TextAsset)) as TextAsset;
			if(res != null) 
			{
				// Splits on any of the three line-ending styles, so the file works whatever line
				// endings it was saved with.
				string[] data = System.Text.RegularExpressions.Regex.Split(res.text, "\r\n|\r|\n");
				for(int i = 0; i < data.Length; i++) 
				{
					// Only the first colon splits a line, so "English:Rate us: 5 stars" gives the
					// key "English" and the value "Rate us: 5 stars". pos > 0 skips blank lines,
					// lines without a colon and lines that start with one.
					int pos = data[i].IndexOf(":");
					if(pos > 0) 
					{
						string arg_key = data[i].Substring(0, pos);
						string arg_val = data[i].Substring(pos + 1);
						Languages.Language lang;
						if(System.Enum.TryParse(arg_key, out lang) && System.Enum.IsDefined(typeof(Languages.Language), lang)) 
						{
							if(localised_data.ContainsKey(lang)) 
							{
								// Same copy and write-back as in LoadSounds; a later line for the
								// same language overwrites the earlier text.
								LocalisedData tmp = localised_data[lang];
								tmp.txt = arg_val;
								localised_data[lang] = tmp;
							} 
							else 
							{
								localised_data.Add(lang, new LocalisedData(null, arg_val));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Load prefab for show in the runtime. 
		/// Call if setted dissmised scene.
		/// </summary>
		private static void LoadPrefab() 
		{
			// Unity's overloaded bool check also treats a destroyed panel as missing, so the
			// prefab is loaded and instantiated again only in that case; otherwise the cached
			// instance is reused.
			if(!rate_me_panel) 
			{
				GameObject res = Resources.Load<GameObject>("RateMeModuleRes/RateMeCanvas");
				if(!res) 
				{
					Debug.LogError("RateMeModuleRes contains no RateMeCanvas prefab");
					return;
				} 
				// Deactivating the loaded prefab makes the new instance start inactive, so
				// components on it such as TextScript don't run OnEnable until ActivatePanel shows
				// it.
				res.SetActive(false);
				rate_me_panel = MonoBehaviour.Instantiate<GameObject>(res);
				// Keeps the panel across scene loads, so the later hide finds the same object.
				MonoBehaviour.DontDestroyOnLoad(rate_me_panel);
			}
		}

        #endregion

        #region Public Methods

        /// <summary>
        /// Check if Language have sound and localise info.
        /// </summary>
        private static bool IsLangAvailable(Languages.Language lang)
        {
            return localised_data != null && localised_data.ContainsKey(lang);
        }

        /// <summary>
        /// Return Langauge.
        /// If there is no such language, it returns English.
        /// </summary>
        private static Languages.Language GetLang()
        {
            // If the device language has no entry, Ukrainian and Belarusian first try Russian, and
            // any language still missing falls back to English. Belarusian with only a Russian
            // entry gives Russian; with neither it gives English.
            Languages.Language lang = Languages.GetLanguage();
            if(!IsLangAvailable(lang))
            {
                switch(lang)
                {
                    case Languages.Language.Ukrainian: 
                    case Languages.Language.Belarusian:
                        lang = Languages.Language.Russian;
                        break;
                }
            }

            if(!IsLangAvailable(lang))
            {
                lang = Languages.Language.English;
            }
            return lang; 
        }

        /// <summary>
        /// Return localised text of choice.
        /// </summary>
        public static string GetLocalisedText()
        {
            // GetLang falls back to English without checking that English exists, so this lookup
            // needs an English entry in the resources. It returns an empty string when English has
            // only a voice clip.
            return localised_data[GetLang()].txt;
        }

        /// <summary>
        /// Return localised audio of choice.
        /// </summary>
		public static AudioClip GetLocalisedAudio()
		{
            // Text and voice can come from different languages: if the chosen language has text
            // but no clip, the English clip is used.
            AudioClip res = localised_data[GetLang()].audio;
            if (!res)
            {
                res = localised_data[Languages.Language.English].audio;
            }
			return res;
		}

		#endregion

        #region Events

        /// <summary>
        /// Call when user decide to rate, or droo the dialog.
        /// if Send true - rate selected.
        /// if Send false - dialog closed.
        /// </summary>
		public static event System.Action<bool> OnCloseDialogue;

        #endregion

        #region Variables

        private static void GetVariables()
		{
			closed_val = GetVal(closed_var);
			negative_val = GetVal(negative_var);
			positive_val = GetVal(positive_var);
		}

		private static int GetVal(string var)
		{
			return PlayerPrefs.GetInt(var, 0);
		}

		private static void SetVal(string var, int val)
		{
			PlayerPrefs.SetInt(var, val);
            // Every change goes into PlayerPrefs and saving is handed to NextFrameCall.SavePrefs,
            // so the counts carry over between app runs.
            NextFrameCall.SavePrefs();
		}

		#endregion

		#region Events

        /// <summary>
        /// Unsubscribe from events.
        /// </summary>
		private static void Unsubscribe() 
		{
			RateButtonScript.OnRateClicked -= OnRateClicked;
			CloseButton.OnClose -= OnClosed;
			StarScript.OnStarClicked -= OnStarClicked;
		}

        /// <summary>
        /// Subscribe from events.
        /// </summary>
		private static void Subscribe() 
		{
			// The buttons raise static events, so one subscription covers every panel instance; it
			// is made in the static constructor and lasts for the whole app run.
			RateButtonScript.OnRateClicked += OnRateClicked;
			CloseButton.OnClose += OnClosed;
			StarScript.OnStarClicked += OnStarClicked;
		}

		/// <summary>
		/// Wait before window close when rate.
		/// Because if closed at once button animation will not draw.
		/// </summary>
		private static IEnumerator DelayedRateClicked() 
		{
			yield return new WaitForSeconds(1f);
			OnRateClicked();
		}

        /// <summary>
        /// Called when user select stars count.
        /// </summary>
		private static void OnStarClicked(bool _positive, float x)
		{
			// A negative star only records the choice here; it is counted later in OnRateClicked,
			// when the rate button is pressed. A positive star rates on its own after the delay,
			// and stopping the earlier coroutine first means repeated positive clicks within that
			// second lead to a single delayed call.
			positive = _positive;
            if(positive)
            {
                CoroutineHandler.Stop(d_rate);
                d_rate = CoroutineHandler.Start(DelayedRateClicked());
            }
        }

        private static Coroutine d_rate;

        /// <summary>
        /// Called when user closed dialog.
        /// </summary>
		private static void OnClosed()
		{
			// Closing after a positive star counts as a rating, so the store page still opens and
			// OnRateClicked tells the listeners; only a close without a positive choice adds to
			// closed_val. Listeners get false for a plain close.
			if (positive) 
			{
				OnRateClicked();
			} 
			else 
			{
				closed_val++;
				SetVal(closed_var, closed_val);
				ShowDialogue (false, false, true);
				if(OnCloseDialogue != null) OnCloseDialogue(positive);
			}
        }

        /// <summary>
        /// Called when user take part in rating.
        /// </summary>
		private static void OnRateClicked()
		{
			CoroutineHandler.Stop(d_rate);
			if (positive) 
			{
				// One positive answer makes IsValidEvaluation false for good, while negative
				// answers need two.
				positive_val++;
				SetVal(positive_var, positive_val);
				RateApplication();
			} 
			else 
			{
				negative_val++;
				SetVal(negative_var, negative_val);
			}

			// Hides through ShowDialogue so that the prefab panel is deactivated, the voice stops
			// and the cooldown restarts.
			ShowDialogue (false, false, true);
			if(OnCloseDialogue != null) OnCloseDialogue(positive);
        }

		#endregion

		#region Time interval

        /// <summary>
        /// Sets the interval after which you can re-show rate dialog.
        /// </summary>
		[System.Obsolete("Deprecated! For set Offer show interval use override Interval() in offer. Or SetIntervalNotScene() for not offer logic.")]
		public static void SetInterval(float delay) 
		{
			time_interval = delay;
		}

        /// <summary>
        /// Sets the interval after which you can re-show rate dialog.
        /// </summary>
		public static void SetIntervalNotScene(float delay)
		{
			// The value is in seconds and is compared with Time.time; it first takes effect at the
			// next hide, when last_time is set.
			time_interval = delay;
		}

		#endregion

		#region Dialog Methods

        /// <summary>
        /// Called when need to show or hide rating dialog.
        /// If forse false - check local application variables and offline status.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        /// <param name="forse">If set to <c>true</c> forse.</param>
        /// <param name="load_scene">If set to <c>true</c> load scene.</param>
        public static bool ShowDialogue(bool show = true, bool forse = false, bool load_scene = true)
        {
            // Outside the editor only Android can show or hide the dialog; every other platform
            // gets false and no state changes.
            if(!Application.isEditor && Application.platform != RuntimePlatform.Android)
            {
                return false;
            }

            bool res = false;
			// Hiding is always allowed. Showing needs forse or CanShow, so forse skips the online,
			// cooldown and counter checks.
			if(forse || !show || CanShow (Time.time)) 
			{
				if(show) 
				{
					// Each show clears the previous choice, so an old positive star can't rate on
					// the next close.
					positive = false;
				}

				if(IsVisible()) 
				{
					// The cooldown restarts only while the dialog is visible, which in practice
					// means on hide: hidden at Time.time 100 with the default of 60 gives
					// last_time 160, and CanShow fails until Time.time is past 160. A show while
					// the dialog is already visible restarts it too.
					last_time = Time.time + time_interval;
				}

				if(show) 
				{
					is_shown = load_scene ? DialogState.ShowOnScene : DialogState.ShowPrefab;
				} 
				else 
				{
					// On hide, the caller's load_scene is replaced by how the dialog was shown, so
					// a prefab panel is deactivated even though the close handlers pass true.
					if(is_shown == DialogState.ShowOnScene) 
					{
						load_scene = true;
					} 
					else if(is_shown == DialogState.ShowPrefab) 
					{
						load_scene = false;
					}

					is_shown = DialogState.Hided;
				}

				// For a dialog shown on the scene this method only records state and returns true;
				// it touches the panel only in prefab mode.
				if(load_scene) 
				{
					res = true;
				} 
				else 
				{
					ActivatePanel (show);
					res = true;
				}

				if(!show) 
				{
					PlaySound(false);
				}
			}
            return res;
		}

		public static void PlaySound(bool play) 
		{
			if(play) 
			{
				// Plays the localized prompt in the VOICE group and keeps the handle for the later
				// stop.
				playing_sound = AudioControllerBase.Play(GetLocalisedAudio()).Group(StreamGroup.VOICE).Start();
			} 
			else 
			{
				if(playing_sound != null)
				{
					playing_sound.Stop();
				}
				playing_sound = null;
			}
		}

        /// <summary>
        /// Shows or hide prefab.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        private static void ActivatePanel(bool show)
        {
            LoadPrefab();
            rate_me_panel.SetActive(show);
        }

        public static GameObject rate_me_panel = null;

        #endregion

        #region Private Methods

        private static bool CanShow(float t)
		{
			// All three must hold: the network is reachable, Time.time is strictly past last_time,
			// and the counters are under their limits.
			return IsOnline() && last_time < t && IsValidEvaluation();
		}

        /// <summary>
        /// Determines whether this instance is valid evaluation.
        /// </summary>
        public static bool IsValidEvaluation()
        {
            // For example, two closes and one negative answer still allow the dialog; a third
            // close or a second negative answer stops it.
            return positive_val < 1 
					&& negative_val < negative_limit
					&& closed_val < closed_limit;
        }

        /// <summary>
        /// Determines if app is online.
        /// </summary>
        private static bool IsOnline()
		{
			// Reachability only reports whether a network route exists, not whether the store
			// itself can be reached.
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        public static bool IsVisible() 
		{
			return is_shown != DialogState.Hided;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Open application page in a market store.
		/// </summary>
		public static void RateApplication()
		{
			string url = ConstSettings.GetApplicationMarketURL();
            // A URL of zero or one character is treated as missing and is only logged.
            if(url.Length > 1)
            {
                Debug.Log("RateMeDialogue: open URL=" + url);
                Application.OpenURL(url);
            }
            else
            {
                Debug.LogError("RateMeDialogue: package_name is empty");
            }
        }

		/// <summary>
		/// Profile is the dialog state, that can be hided, showed on scene, or showed in prefab GameObject.
		/// </summary>
		public enum DialogState
		{
			Hided			= 0,
			ShowOnScene		= 1,
			ShowPrefab		= 2,
		}
        #endregion
    }
}
