/*
 * Plays the closing scene. Two seconds after start the grandpa speaks. He then does a joy jump
 * while the salute particles and their sound play. After the jump the camera slowly refocuses over
 * one second, and the wink animation then leads to the next scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

public class FinalController : GameControllerBase
{
    [SerializeField] private PersonBase _grandpa;
    [SerializeField] private List<ParticleSystem> _salutes;

    private CameraController _cameraController;

    private List<PhraseSet> grandpa_first_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("gf-1"),
    };

    protected override void Awake()
    {
        base.Awake();
        _cameraController = GetComponent<CameraController>();
    }

    private void Start()
    {
        // Invoke uses the method name, so this string must match CutStart.
        Invoke("CutStart", 2.0f);
    }

    private void CutStart()
    {
        var phraseTalker = _grandpa.GetPersonTalker();
        var grandpa_animator = _grandpa.GetPersonAnimator();
        var camera_focus = new Vector3(-0.5f, -2.3f);

        phraseTalker.TalkPhrases(new PhraseSetController(grandpa_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
        {
            // Each step starts from the previous step's completion callback, so the jump, focus
            // and wink always run in that order.
            grandpa_animator.SwitchAnimation(AnimatorState.joy_jump, false, () =>
            {
                _cameraController.FocusOn(camera_focus, 1.0f, () =>
                {
                    grandpa_animator.SwitchAnimation(AnimatorState.winking, false, GoToNextScene);
                }, FocusMode.Slow);
            });

            // The salutes start together with the jump, not after it.
            foreach (var particle in _salutes)
            {
                particle.Play();
            }

            AudioController.PlaySound("salutes");
        }, true);
    }
}
