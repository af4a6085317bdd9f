/*
 * Every _lookOutPeriod seconds, the owl stretches to a Y scale of 0.7 over 1 s, holds for 1 s,
 * then sinks to 0.4 over 0.5 s.
 */
using DG.Tweening;
using UnityEngine;

public class Owl : MonoBehaviour {
    [SerializeField] float _lookOutPeriod;

    void Start() {
        // A period shorter than 2.5 s starts a new sequence before the previous one ends.
        InvokeRepeating("LookOut", _lookOutPeriod, _lookOutPeriod);
    }

    void LookOut() {
        Sequence owl_look_out_sequence = DOTween.Sequence();
        owl_look_out_sequence.Append(transform.DOScaleY(0.7f, 1f));
        owl_look_out_sequence.AppendInterval(1);
        owl_look_out_sequence.Append(transform.DOScaleY(0.4f, 0.5f));
    }
}
