/*
 * Fills a Text with the rate dialog's localized message each time the object is enabled, so the
 * language is picked when the dialog shows, not once at load.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RateMePlugin
{
    /// <summary>
    /// Text script.
    /// Add this script to Text object to init text.
    /// </summary>
    [RequireComponent(typeof(Text))]
	public class TextScript : MonoBehaviour 
	{
        #region Private Fields

		// Text component.
		private Text txt;

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Init fields.
        /// </summary>
        public void Awake()
        {
            txt = GetComponent<Text>();
        }

        /// <summary>
        /// Change text on show dialog.
        /// </summary>
		public void OnEnable()
		{
			txt.text = RateMeModule.GetLocalisedText();
		}

		#endregion
	}
}
