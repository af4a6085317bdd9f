/*
 * Lets a scene object take part in external links with no extra code. Enabling it registers it
 * with ExternalLinksManager and disabling removes it, so registration follows the object's active
 * state. When Show is called, the matching UnityEvent set up in the Inspector runs. is_static is
 * exposed through IsStatic for the manager to read.
 */
using UnityEngine;
using UnityEngine.Events;

namespace OBTAVEL
{
    /// <summary>
    /// External Link component. Can be static object.
    /// </summary>
    [AddComponentMenu("OBTAVEL Utile/External Link Component")]
    public class ExternalLinkComponent : 
            MonoBehaviour, 
            IExternalLink, 
            IExternalLinkView, 
            IExternalLinkBuilder
    {
        #region Mono Behaviour Life Cicle

        /// <summary>
        /// Called when mono beaviour enable.
        /// </summary>
        private void OnEnable()
        {
            // Runs on every enable, so an object turned off and on again registers again each
            // time.
            CreateLink();
        }

        /// <summary>
        /// Called when mono behaviour disable.
        /// </summary>
        private void OnDisable()
        {
            DestroyLink();
        }

        #endregion

        #region Interface IEE IExternalLinkView implementation

        /// <summary>
        /// Show or hide External Link panel.
        /// </summary>
        /// <param name="param">If set to <c>true</c> show.</param>
        public void Show(bool param)
        {
            if(param)
            {
                // The null checks let an unassigned event be skipped instead of invoked.
                if (OnExternalLinkShow != null) OnExternalLinkShow.Invoke();
            }
            else
            {
                if (OnExternalLinkHide != null) OnExternalLinkHide.Invoke();
            }
        }

        #endregion

        #region Interface IEE IExternalLink implementation

        public bool IsStatic {
            // Read through the interface; the value comes from the Inspector field below.
            get{ return is_static; }
        }

        /// <summary>
        /// Add external link from manager list.
        /// </summary>
        public void CreateLink()
        {
            ExternalLinksManager.AddLink(this);
        }

        /// <summary>
        /// Remove external link from manager list.
        /// </summary>
        public void DestroyLink()
        {
            ExternalLinksManager.DeleteLink(this);
        }

        #endregion

        #region Public Fields

        /// <summary>
        /// Set true to make link not dependable on current scene.
        /// </summary>
        public bool is_static = false;

        /// <summary>
        /// Callback for External Link hide.
        /// </summary>
        public UnityEvent OnExternalLinkHide;

        /// <summary>
        /// Callback for External Link show.
        /// </summary>
        public UnityEvent OnExternalLinkShow;

    #endregion
    }
}
