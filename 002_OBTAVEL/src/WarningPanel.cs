/*
 * Shows a single pop-up panel above other windows and lets callers configure it by chaining calls
 * on the instance that a static Show returns, for example
 * Show(true).SetMessage(m).SetTitle(t).OnAccept(a). The panel is one static agent from
 * AgentObject. Show sets it up and registers it with ExternalLinksManager, and HideMessage
 * unregisters it, destroys it and clears agent so IsShown turns false. When CheckUIAgent reports
 * no prefab, a bare agent is created and flagged as empty. Every setter then does nothing but
 * still returns the instance, so chains never need a null check.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace OBTAVEL
{
    /// <summary>
    /// Панель с произвольным сообщением, выводящаяся поверх всех окон.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    abstract public class WarningPanel : AgentObject<WarningPanel>, IExternalLinkView, IPointerClickHandler
    {
        /// <summary>
        /// True while an agent exists; HideMessage clears it at once, although the object itself is
        /// destroyed half a second later.
        /// </summary>
        public static bool IsShown => agent;
        protected const string prefab_path = "WarningPanel";

        #region fields
        [Header("Call triggers: Show, Hide")]
        [SerializeField] protected Animator animator;
        [Header("UI Elements")]
        [SerializeField] protected RectTransform panel;
        [SerializeField] protected Text tigle_text;
        [SerializeField] protected Text warning_text;
        [SerializeField] protected Toggle toggle;
        [SerializeField] protected Text toggle_text;
        [SerializeField] protected Image image;
        [Header("Controls")]
        [SerializeField] protected Button accept_button;
        [SerializeField] protected Button cancel_button;

        /// <summary>
        /// Set when no prefab could be used; the setters and TryGetToggleValue check it because the
        /// UI fields are unassigned in that case.
        /// </summary>
        bool is_empty_prefab;
        #endregion

        public static WarningPanel Show(bool layer_above_fade)
        {
            // CheckUIAgent receives the inverted flag. On success the instance may still carry
            // handlers from earlier setup, so the fade handler and button listeners are cleared
            // and later builder calls start from nothing.
            if (CheckUIAgent(prefab_path, !layer_above_fade))
            {
                agent.click_on_fade = null;
                agent.accept_button.onClick.RemoveAllListeners();
                agent.cancel_button.onClick.RemoveAllListeners();
                ExternalLinksManager.AddLink(agent);
                if (agent.animator)
                {
                    agent.animator.SetTrigger("Show");
                }
                return agent;
            }
            else
            {
                CheckAgent();
                agent.is_empty_prefab = true;
                return agent;
            }
        }
        public static WarningPanel Show(string message, bool layer_above_fade = true)
        {
            return Show(layer_above_fade).SetMessage(message);
        }
        public static WarningPanel ShowUpdateApplication()
        {
            string message, title;
            if(Languages.GetLanguage() == Languages.Language.Russian)
            {
                message = "Пожалуйста обновите игру!";
                title = "Вышло важное обновление!";
            }
            else
            {
                message = "Please update!";
                title = "Update is available!";
            }
            // close_on_accept is false, so accepting does not close the panel through the button;
            // OnAcceptUpdate decides that itself.
            return Show(true).SetMessage(message).SetTitle(title).OnAccept(OnAcceptUpdate, false);
        }
        public static WarningPanel ShowWarningTryLater(bool layer_above_fade = true)
        {
            // If any panel is already shown it is returned untouched, without this message, so a
            // burst of failures gives one warning.
            if(agent)
            {
                return agent;
            }
            string message;
            if (Languages.GetLanguage() == Languages.Language.Russian)
            {
                message = "Ой, что-то сломалось. Пожалуйста, повторите попытку позже.";
            }
            else
            {
                message = "Oh, something broken. Please try again later.";
            }
            return Show(layer_above_fade).SetMessage(message);
        }
        public static void Hide()
        {
            if(agent)
            {
                agent.HideMessage();
            }
        }
        /// <summary>
        /// Returns false and leaves value unchanged when no panel is shown or when it is the empty
        /// fallback.
        /// </summary>
        public static bool TryGetToggleValue(ref bool value)
        {
            if (agent && !agent.is_empty_prefab)
            {
                value = agent.toggle.isOn;
                return true;
            }
            return false;
        }

        public WarningPanel SetTitle(string message)
        {
            if (!is_empty_prefab)
            {
                tigle_text.gameObject.SetActive(true);
                tigle_text.text = message;
            }
            return this;
        }

        public WarningPanel SetMessage(string message)
        {
            if (!is_empty_prefab)
            {
                warning_text.gameObject.SetActive(true);
                warning_text.text = message;
            }
            return this;
        }

        public WarningPanel SetToggle(string toggle_message, UnityEngine.Events.UnityAction<bool> on_toggle = null, bool def_value = true)
        {
            if (is_empty_prefab)
            {
                return this;
            }
            // A null or empty text hides the toggle instead of showing it without a label.
            if (string.IsNullOrEmpty(toggle_message))
            {
                toggle.gameObject.SetActive(false);
            }
            else
            {
                toggle.gameObject.SetActive(true);
                toggle_text.text = toggle_message;
                // Old listeners are removed before isOn is set and the new one is added after, so
                // neither a previous handler nor on_toggle fires for the default value.
                toggle.onValueChanged.RemoveAllListeners();
                toggle.isOn = def_value;
                if (on_toggle is not null)
                {
                    toggle.onValueChanged.AddListener(on_toggle);
                }
            }
            return this;
        }

        public WarningPanel SetImage(Sprite sprite)
        {
            if (!is_empty_prefab)
            {
                GameObject go = image.gameObject;
                go.SetActive(true);
                image.sprite = sprite;
                // The click handler component is reused if it is present, so repeated SetImage
                // calls add no extra components.
                var ev = go.GetComponent<PointerClickHandler>();
                if (!ev)
                {
                    ev = go.AddComponent<PointerClickHandler>();
                }
                ev.OnClick(OnImageClick);
            }
            return this;
        }

        public WarningPanel OnAccept(UnityEngine.Events.UnityAction on_accept, bool close_on_accept = true)
        {
            if (is_empty_prefab)
            {
                return this;
            }
            accept_button.gameObject.SetActive(true);
            if (on_accept is not null)
            {
                accept_button.onClick.AddListener(on_accept);
            }
            // HideMessage is added after on_accept, so the caller's handler runs before the panel
            // closes.
            if (close_on_accept)
            {
                accept_button.onClick.AddListener(HideMessage);
            }
            return this;
        }

        public WarningPanel OnCancel(UnityEngine.Events.UnityAction on_cancel, bool cloase_on_cancel = true)
        {
            if (is_empty_prefab)
            {
                return this;
            }
            cancel_button.gameObject.SetActive(true);
            if (on_cancel is not null)
            {
                cancel_button.onClick.AddListener(on_cancel);
            }
            if(cloase_on_cancel)
            {
                // Removing before adding keeps one HideMessage listener on the cancel button and
                // moves it after the handlers added so far.
                cancel_button.onClick.RemoveListener(HideMessage);
                cancel_button.onClick.AddListener(HideMessage);
            }
            return this;
        }

        protected Action click_on_fade;

        public WarningPanel OnFadeClick(Action on_fade_click, bool close_on_click = true)
        {
            // Hide is taken out and added again so that it stays last. Example: (a, true) gives
            // [a, Hide], then (b, true) gives [a, b, Hide].
            if(click_on_fade is not null)
            {
                click_on_fade -= Hide;
            }
            click_on_fade += on_fade_click;
            if(close_on_click)
            {
                click_on_fade += Hide;
            }
            return this;
        }

        public void HideMessage()
        {
            ExternalLinksManager.DeleteLink(this);
            if (is_empty_prefab)
            {
                // The empty fallback has no animated prefab, so only the component is destroyed.
                Destroy(this);
            }
            else
            {
                if (animator)
                {
                    animator.SetTrigger("Hide");
                }
                // The half-second delay gives the Hide trigger time to play before the object
                // goes.
                Destroy(gameObject, 0.5f);
            }
            // Cleared at once so the next Show builds a new panel even while this one is still
            // fading out.
            agent = null;
        }

        protected static void OnAcceptUpdate()
        {
            // Only Android opens the store URL, and the panel stays up there; other platforms just
            // hide it.
            if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL(ConstSettings.GetApplicationMarketURL());
            }
            else
            {
                Hide();
            }
        }

        bool IExternalLinkView.IsStatic => false;
        /// <summary>
        /// Lets ExternalLinksManager show or hide the panel by switching its GameObject on or off.
        /// </summary>
        void IExternalLinkView.Show(bool param) => gameObject.SetActive(param);

        /// <summary>
        /// Clicks that land on the panel object itself act as the fade click. Nothing happens until
        /// OnFadeClick sets a handler, because Show resets it to null.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (click_on_fade is not null)
            {
                click_on_fade.Invoke();
            }
        }

        /// <summary>
        /// Forwards an image click to the accept button so it runs the same handlers, including
        /// HideMessage when OnAccept added it.
        /// </summary>
        void OnImageClick(PointerEventData eventData) => accept_button.onClick.Invoke();
    }
}
