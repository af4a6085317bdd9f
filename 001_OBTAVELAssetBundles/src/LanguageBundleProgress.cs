/*
 * Progress indicator on a language button that tracks the localized bundle download. It sits idle
 * until the bundle-backed storage announces a new target language. It then greys the button, shows
 * that language's sprite as the fill image and enables itself. On completion it restores the white
 * button and hides the image. The handler is attached in Start and detached in OnDestroy.
 */
using OBTAVEL.Localization;
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
    [RequireComponent(typeof(LangButton))]
    public abstract class LanguageBundleProgress : BundleLoadingProgress
    {
        LangButton langButton;

        /// <summary>
        /// Hides the base Awake and calls it only when bundles are allowed. Otherwise the component
        /// is disabled rather than destroyed, so Start and OnDestroy still run.
        /// </summary>
        protected void Awake()
        {
            if (EditorOBTAVELSettings.AllowedAssetBundles())
            {
                base.Awake();
                langButton = GetComponent<LangButton>();
                if (progress)
                    progress.enabled = false;
            }
            else
                this.enabled = false;
        }

        protected void Start()
        {
            if (LocalizationManager.storage is LocalizationBundles bundles)
                bundles.OnTargetChanged += OnTargetChanged;
        }

        protected void OnDestroy()
        {
            if (LocalizationManager.storage is LocalizationBundles bundles)
                bundles.OnTargetChanged -= OnTargetChanged;
        }

        void OnTargetChanged(Languages.Language target)
        {
            langButton.GetButtonImage().color = Color.grey;
            if (progress)
            {
                progress.enabled = true;
                progress.sprite = langButton.GetLangSprite(target);
            }
            this.enabled = true;
        }

        protected override void OnDone()
        {
            base.OnDone();
            langButton.GetButtonImage().color = Color.white;
            if (progress)
            {
                progress.sprite = null;
                progress.enabled = false;
            }
        }
    }
}
