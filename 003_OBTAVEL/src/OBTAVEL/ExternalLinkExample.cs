/*
 * Template base class for custom external link behaviours: registration with ExternalLinksManager
 * is already written, and Show is left empty for the panel logic. Unlike ExternalLinkComponent, it
 * registers only when CreateLink is called explicitly, not on enable.
 */
using UnityEngine;

namespace OBTAVEL
{
    /// <summary>
    /// 
    /// Example external link behaviour. 
    /// 
    /// 1. Fill CreateLink(), DestroyLink() and Show(bool param) methods.
    /// 2. Create empty GameObject with your External Link script.
    /// 3. Make Prefab with New ExternalLink script.
    /// 4. Make you own version of External Link panel.
    /// 
    /// External Link manager will find your object and call methods.
    /// If CreateLink() called ExternalLink object must add link in manager.
    /// If DestroyLink, object not dependent on scene variable removed in manager, object dependent scene removed with scene.
    /// If Show(bool param) show or hide External Link panel depend on param.
    /// </summary>
    public abstract class ExternalLinkExample : 
        MonoBehaviour, 
        IExternalLink, 
        IExternalLinkView, 
        IExternalLinkBuilder
    {
        #region Interface IEE IExternalLink implementation

        /// <summary>
        /// Private and never assigned in this class, so IsStatic reports false for every subclass.
        /// </summary>
        private bool isStatic = false;
    	public bool IsStatic {
    		get{ 
                return isStatic; 
            }
    	}

        #endregion

        #region Interface IEE IExternalLinkView implementation

        public void CreateLink()
        {
            ExternalLinksManager.AddLink(this);
        }

        public void DestroyLink()
        {
            ExternalLinksManager.DeleteLink(this);
        }

        /// <summary>
        /// The body is empty, so a call has no visible effect until a subclass overrides it.
        /// </summary>
        public virtual void Show(bool param)
    	{

    	}

        #endregion
    }
}
