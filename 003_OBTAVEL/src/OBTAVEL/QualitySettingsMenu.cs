/*
 * Quality level menu with plus and minus buttons, a fill bar and the level name. At startup a
 * static method restores the level saved in PlayerPrefs. While the menu is open, a choice only
 * updates the view and the stored value; it is applied to QualitySettings when the menu is
 * disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace OBTAVEL
{
    /// <summary>
    /// Quality settings menu.
    /// </summary>
	public class QualitySettingsMenu : MonoBehaviour
	{
        #region Private Consts

        /// <summary>
        /// The same key is read at startup and written by SetLevel.
        /// </summary>
        private const string settingLevelPref = "QualitySettingsLevel";

        #endregion

        #region Unity Fields

        public Text levelName;
		public RectTransform fillProgress;
		public PointerClickHandler increaseLevel;
		public PointerClickHandler decreaseLevel;

        #endregion

        #region Private Fields

        /// <summary>
        /// The highest level index, not the number of levels: six names give 5.
        /// </summary>
        protected int levelCount;

        #endregion

        #region Public Properties

        public int targetLevel { get; set; }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// I using AwakeStatic attribute to register special logic in the script for apply first method in the start.
        /// It is static.
        /// </summary>
        [AwakeStatic(false)]
        public static void StaticAwake()
        {
            AwakeStatic.Done(typeof(QualitySettingsMenu));
            int currentLevel = QualitySettings.GetQualityLevel();
            // If nothing has been saved, the default equals the current level and nothing changes.
            int settingLevel = PlayerPrefs.GetInt(settingLevelPref, currentLevel);
            if (settingLevel != currentLevel)
            {
                // false defers expensive changes at startup; the next close of the menu applies
                // the level with the default setting.
                QualitySettings.SetQualityLevel(settingLevel, false);
            }
        }

        #endregion

        #region Unity Methods

        protected void Awake()
        {
            levelCount = QualitySettings.names.Length - 1;
            increaseLevel.click += IncreaseLevel;
            decreaseLevel.click += DecreseLevel;
        }

        protected void OnEnable()
        {
            // Starts from the level in effect each time the menu opens.
            SetLevel(QualitySettings.GetQualityLevel());
        }

        protected void OnDisable()
        {
            // Applies the chosen level, and PlayerPrefs.Save writes the value stored by SetLevel
            // to disk.
            QualitySettings.SetQualityLevel(targetLevel);
            PlayerPrefs.Save();
        }

        #endregion

        #region Public Methods

        public virtual string GetLevelName(int level)
        {
            return QualitySettings.names[level];
        }

        public void SetLevel(int level)
        {
            targetLevel = level;
            // The bar width is the level divided by the highest index: level 2 out of 0 to 5 gives
            // anchorMax.x 0.4.
            fillProgress.anchorMax = new Vector2((float)targetLevel / (float)levelCount, 1);
            levelName.text = GetLevelName(targetLevel);
            PlayerPrefs.SetInt(settingLevelPref, targetLevel);
        }

        public void IncreaseLevel(PointerEventData data = null)
        {
            // The buttons stop at the ends of the range 0 to levelCount.
            if (targetLevel < levelCount)
            {
                SetLevel(targetLevel + 1);
            }
        }

        public void DecreseLevel(PointerEventData data = null)
        {
            if (targetLevel > 0)
            {
                SetLevel(targetLevel - 1);
            }
        }

        #endregion
    }
}
