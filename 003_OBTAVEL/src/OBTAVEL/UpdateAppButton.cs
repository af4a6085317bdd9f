/*
 * Shows a store link button only when a newer app version is known. On Android it stays visible if
 * CheckVersionModule already reports an update; otherwise it hides itself and waits for
 * OnVersionChecked to show it. On every other platform it just hides. A click logs an analytics
 * event and opens the store page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace OBTAVEL
{
    /// <summary>
    /// Switch on and off button for open url in application page in the market store.
    /// </summary>
    [AddComponentMenu("UI/OBTAVEL/Update App Button")]
	public class UpdateAppButton : MonoBehaviour, IPointerClickHandler
    {
        #region MonoBehaviour

        private void Awake()
        {
            switch(Application.platform)
            {
                case RuntimePlatform.Android:
                    if(!CheckVersionModule.IsAvailableUpdateApp())
                    {
                        CheckVersionModule.OnVersionChecked += OnVersionChecked;
                    }
                    else
                    {
                        // Returning skips the SetActive(false) below, so the button stays visible.
                        return;
                    }
                    break;

                default:
                    break;
            }

            // Awake has already run, so deactivating keeps the subscription, and OnVersionChecked
            // can still reactivate the object.
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // Removing a handler that was never added has no effect, so this is valid on every
            // platform.
            CheckVersionModule.OnVersionChecked -= OnVersionChecked;
        }
        #endregion

        #region Public and Private Methods

        /// <summary>
        /// Raises the version checked event.
        /// If new Version more then game version shows update app button.
        /// </summary>
        /// <param name="newVersion">New version.</param>
        private void OnVersionChecked(uint newVersion)
        {
            // The version passed in is not used; the module's own check decides.
            if(CheckVersionModule.IsAvailableUpdateApp())
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Open application page in a market store. 
        /// Logs action.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            AnalyticsManager.LogEvent(AnalyticsEvents.FB_FMVSE_UPDATE_APP, "Click Update button");
            Application.OpenURL(ConstSettings.GetApplicationMarketURL());
        }

        #endregion
    }
}
