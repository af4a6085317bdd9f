// Asset bundles: with OBTAVEL_BUNDLES set to the address of a server on this machine that holds them (the manifest
// bundle "Android", english.locale, russian.locale, nonlanguage.locale), the start keeps asset bundles on and loads
// them from there, showing each bundle's progress on the zero scene.
using System;
using OBTAVEL;
using OBTAVEL.AssetBundles;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		public static string bundles_url = Environment.GetEnvironmentVariable("OBTAVEL_BUNDLES");

		[Scene("InitScene")]
		static void InitSceneBundles()
		{
			if (string.IsNullOrEmpty(bundles_url))
				return;
			OBTAVELSettings.settings.asset_bundle_storage_enabled = true;
			foreach (var bundle in BundlesManager.Init().bundles)
				bundle.path.prefix = bundles_url;
			var canvas = Navigation.UICanvas("BundlesCanvas");
			for (int i = 0; i < BundlesManager.CountBundles(); i++) {
				var bar = Widget(i == BundlesManager.localizedBundle ? "LanguageBundle" : "NonLanguageBundle", canvas, new Vector2(0f, -200f - 60f * i), typeof(OBTAVEL.Linker.ManagedBundleProgress));
				var progress = bar.GetComponent<OBTAVEL.Linker.ManagedBundleProgress>();
				progress.bundle = i;
				progress.progress = bar.GetComponent<Image>();
				progress.percent = Child("Percent", bar.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
				bar.SetActive(true);
			}
		}
	}
}
