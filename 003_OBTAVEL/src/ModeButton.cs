/*
 * Whenever the button is clicked, writes this button's serialized interaction mode into the static
 * GameProperties.interactibleMode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeButton : MonoBehaviour {

    [SerializeField] InteractibleMode _interactibleMode;

    #region Unity methods
    void Awake() {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(()=> {
            GameProperties.interactibleMode = _interactibleMode;
        });
    }
    #endregion
}
