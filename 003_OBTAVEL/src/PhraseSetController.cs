/*
 * Holds the phrases a talker plays, its idle and talk clips and whether to animate; a null list
 * becomes empty, so a talk with it ends at once.
 */
using System.Collections.Generic;

public class PhraseSetController
{
    public List<PhraseSet> phrases;
    public AnimatorState idleState;
    public AnimatorState talkState;
    public bool animate;

    public PhraseSetController(List<PhraseSet> phrases = null, AnimatorState idleState = AnimatorState.Idle,
        AnimatorState talkState = AnimatorState.idle_talk, bool animate = true)
    {
        this.phrases = phrases ?? new List<PhraseSet>();
        this.idleState = idleState;
        this.talkState = talkState;
        this.animate = animate;
    }
}
