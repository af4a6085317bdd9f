/*
 * Base class for the wake-up scene controllers. It holds the person, narrator talker and
 * interactive place set in the inspector. On each mouse press, when skipPhrasesByTap is set and
 * the narrator is talking, it stops the current phrases.
 */
using UnityEngine;
using OBTAVEL;
using OBTAVEL.SceneManagement;

public class WakeUpGCBase: GameControllerBase
{
    #region Protected and Private fields

    [SerializeField] protected PersonBase _person;
    [SerializeField] protected PersonSpineTalker _naratorTalker;
    [SerializeField] protected InteractivePlace _interactivePlace;
    #endregion

    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap) {
            if (_naratorTalker.isTalking) {
                _naratorTalker.StopPhrases(true, AnimatorState.None);
            }
        }
    }
}
