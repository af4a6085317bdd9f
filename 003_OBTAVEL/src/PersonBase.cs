/*
 * Drives a clickable character: Awake caches its movement, Spine animator, talker and collider,
 * and Start dresses it from the serialized clothes settings. Clothing is a set of Spine slot
 * attachments applied through the animator. The preset methods overwrite the settings, clear every
 * known slot, then reapply tie and accessories in that order. Clicks go to OnMouseBDown
 * subscribers, and facing is set by rotating around Y.
 */
using System;
using OBTAVEL;
using UnityEngine;
using UnityEngine.Serialization;

public class PersonBase : MonoBehaviour
{
    
    #region EVENTS

    /// <summary>
    /// Raised from OnMouseDown with this instance; with no subscribers the click is ignored and no
    /// sound plays.
    /// </summary>
    public event Action<PersonBase> OnMouseBDown;

    #endregion
    
    #region VARIABLES

    [SerializeField] public PersonType type;
    [SerializeField] public LookAt lookAt;
    /// <summary>
    /// The preset methods overwrite this, so later refreshes on this instance use the preset values
    /// rather than the Inspector ones.
    /// </summary>
    [SerializeField] private ClothesSettings _clothesSettings;
    
    protected PersonMovement _personMovement;
    protected PersonSpineAnimator _personAnimator;
    protected PersonSpineTalker _personTalker;
    protected BoxCollider2D _boxCollider;

    #endregion
    
    #region MONOBEHAVIOUR

        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// Public and callable again; each field ends up null when the GameObject lacks that
        /// component.
        /// </summary>
        public void Init()
        {
            _personMovement = GetComponent<PersonMovement>();
            _personAnimator = GetComponent<PersonSpineAnimator>();
            _personTalker = GetComponent<PersonSpineTalker>();
            _boxCollider = GetComponent<BoxCollider2D>();
        }
        
        /// <summary>
        /// Runs after this object's Awake, so the animator cached by Init is ready when clothes are
        /// applied.
        /// </summary>
        protected virtual void Start()
        {
            SetClothes();
        }
        
        /// <summary>
        /// Unity calls this on a press over this object's collider, so disabling the collider via
        /// SetInteractible stops clicks.
        /// </summary>
        protected void OnMouseDown()
        {
            if (OnMouseBDown != null)
            {
                AudioController.PlaySound("choose");
                OnMouseBDown(this);
            }
        }
        
        
    #endregion
    
    #region CHARACTER

        private void SetClothes()
        {
            // SetTie already calls UpdateAttachments, so the next line sets the same attachments a
            // second time.
            SetTie(_clothesSettings.tieType);
            UpdateAttachments();
        }
        
        
        public void SetTie(TieType tieType)
        {
            var personAnimator = GetPersonAnimator();
            // A tie value other than Yellow, Red or Blue leaves the bandan slot as it was but
            // still refreshes accessories.
            switch (tieType)
            {
                case TieType.Yellow:
                    personAnimator.SetAttachment("bandan", "bandan");
                    break;
                case TieType.Red:
                    personAnimator.SetAttachment("bandan", "bandan1");
                    break;
                case TieType.Blue:
                    personAnimator.SetAttachment("bandan", "bandan2");
                    break;
            }
            UpdateAttachments();
        }

        /// <summary>
        /// Only sets attachments for enabled flags and never clears disabled ones, which is why the
        /// presets call ResetFullClothes first.
        /// </summary>
        private void UpdateAttachments()
        {
            var personAnimator = GetPersonAnimator();

            if (_clothesSettings.isHatActive)
            {
                // Leonard puts the same two hat attachments into differently named slots.
                if (type == PersonType.Leonard)
                {
                    personAnimator.SetAttachment("shlap_pap1", "shlap3");
                    personAnimator.SetAttachment("shlap_pap", "shlap4");
                }
                else
                {
                    personAnimator.SetAttachment("shlapa", "shlap3");
                    personAnimator.SetAttachment("shlap4", "shlap4");
                }
            }
                

            if (_clothesSettings.isShoesActive)
            {
                personAnimator.SetAttachment("gad1", "gad1");
                personAnimator.SetAttachment("gad2", "gad2");
            }

            if (_clothesSettings.isBackpackActive)
            {
                personAnimator.SetAttachment("rukzak", "rukzak");

                // The lounger is shown only when the backpack is also active.
                if (_clothesSettings.isLoungerActive)
                    personAnimator.SetAttachment("kovrik", "kovrik");
            }
            
            // Both foot slots are emptied on every refresh, whatever the flags.
            personAnimator.SetAttachment("FootR", null);
            personAnimator.SetAttachment("FootL", null);
        }

        /// <summary>
        /// Clears each slot SetTie or UpdateAttachments can fill, including both Leonard hat slots.
        /// </summary>
        public void ResetFullClothes()
        {
            var personAnimator = GetPersonAnimator();
            personAnimator.SetAttachment("gad1", null);
            personAnimator.SetAttachment("gad2", null);
            personAnimator.SetAttachment("bandan", null);
            personAnimator.SetAttachment("shlapa", null);
            personAnimator.SetAttachment("shlap4", null);
            personAnimator.SetAttachment("shlap_pap", null);
            personAnimator.SetAttachment("shlap_pap1", null);
            personAnimator.SetAttachment("rukzak", null);
            personAnimator.SetAttachment("kovrik", null);
            personAnimator.SetAttachment("FootR", null);
            personAnimator.SetAttachment("FootL", null);
        }

        public void SetHippoFamilyClothes()
        {
            _clothesSettings.isHatActive = true;
            _clothesSettings.isShoesActive = true;
            _clothesSettings.isBackpackActive = false;
            _clothesSettings.isLoungerActive = false;
            _clothesSettings.tieType = TieType.Yellow;
            // Reset must come before reapplying, or parts of the previous outfit such as a
            // backpack stay visible, since UpdateAttachments never clears slots.
            ResetFullClothes();
            SetTie(_clothesSettings.tieType);
            UpdateAttachments();
        }

        public void SetOtherCharactersClothes()
        {
            _clothesSettings.isHatActive = false;
            _clothesSettings.isShoesActive = true;
            _clothesSettings.isBackpackActive = false;
            _clothesSettings.isLoungerActive = false;
            _clothesSettings.tieType = TieType.Red;
            ResetFullClothes();
            SetTie(_clothesSettings.tieType);
            UpdateAttachments();
        }
        #endregion

        #region GETTERS & SETTERS

        public PersonSpineTalker GetPersonTalker()
        {
            return _personTalker;
        }

        public PersonSpineAnimator GetPersonAnimator()
        {
            return _personAnimator;
        }

        public PersonMovement GetPersonMovement()
        {
            return _personMovement;
        }

        public AnimatorState GetPersonState()
        {
            // Needs a PersonSpineAnimator on this GameObject; the cached reference is used
            // directly.
            return _personAnimator.animatorState;
        }

        public void SetInteractible(bool enabled)
        {
            _boxCollider.enabled = enabled;
        }

        public bool IsInteractiblePerson()
        {
            // Unity's object truth test makes a missing or destroyed collider report false.
            return _boxCollider ? _boxCollider.enabled : false;
        }

        public void SetLookAt(LookAt lookAt)
        {
            this.lookAt = lookAt;
            Rotate();
        }

        private void Rotate()
        {
            var rotater = transform.eulerAngles;
            // Left turns the object 180 degrees around Y to mirror it; any other value restores 0.
            rotater.y = lookAt == LookAt.Left ? -180 : 0;
            transform.eulerAngles = rotater;
        }
        #endregion
}
