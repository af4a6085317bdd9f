/*
 * The project's settings, read at run time from the asset Resources/OBTAVELSettings.
 */
using OBTAVEL.IAP;
using OBTAVEL.SceneManagement;
using UnityEngine;

namespace OBTAVEL
{
	public class OBTAVELSettings : ScriptableObject
	{
		/// <summary>
		/// Created once when the asset is missing, so the error is logged only once and later calls
		/// reuse it.
		/// </summary>
		static OBTAVELSettings defaults;

		// Resources keeps the loaded asset, so every call gets the same one.
		public static OBTAVELSettings settings
		{
			get
			{
				var loaded = Resources.Load<OBTAVELSettings>("OBTAVELSettings");
				// A missing asset falls back to a single instance holding the field defaults
				// below.
				if (loaded)
					return loaded;
				if (!defaults) {
					Debug.LogError("OBTAVELSettings: Resources/OBTAVELSettings not found, the defaults are used.");
					defaults = CreateInstance<OBTAVELSettings>();
				}
				return defaults;
			}
		}

		[Header("Scenes")]
		public string first_scene_name = "MainMenu";
		public string[] splash_scenes = new string[0];
		public float splash_duration = 2f;
		public float transition_duration = 0.5f;
		public TransitionMethod transition_method = TransitionMethod.Default;
		public bool async_load = true;

		[Header("Localization")]
		public Languages.Language[] available_languages = { Languages.Language.English, Languages.Language.Russian };
		public Languages.Language[] localized_local_storage = new Languages.Language[0];
		public TextFormat locale_text_format = TextFormat.None;
		public PathInfo localized_text_path = new PathInfo("Localization", string.Empty);

		[Header("Asset bundles")]
		public bool asset_bundle_storage_enabled;
		public uint global_assets_version = 1;

		[Header("Ads, purchases, analytics")]
		public string[] ads_ids = new string[0];
		/// <summary>
		/// A purchased entry marked ads_related makes ManagerGoogle start with ads off.
		/// </summary>
		public ProductProperties[] products_SKU = new ProductProperties[0];
		public string public_key = string.Empty;
		public bool billing_manager_debug;
		public string android_analytics_id = string.Empty;
		public bool analytics_manager_debug;

		[Header("Version check")]
		public string version_url = string.Empty;
		/// <summary>
		/// An update is available when the version read from version_url is greater than this.
		/// </summary>
		public uint version_code = 1;

		[Header("Other")]
		public string click_btn_sound = "click";
		public KeyCode resized_capture_hotkey = KeyCode.None;
		public bool locking_capture_aspects;
	}
}
