/*
 * Slides a UI panel between the local position it had at Awake and a spot one parent-size off to
 * one side, with a DOTween move or, in Fast mode, at once.
 */
using DG.Tweening;
using UnityEngine;

public class Panel : MonoBehaviour
{
    [SerializeField] private float _slideDuration = 0.5f;
    private Vector3 _shownPosition;

    private void Awake()
    {
        _shownPosition = transform.localPosition;
    }

    public void Show(TweenCallback onComplete = null, SpeedMode speedMode = SpeedMode.Slow)
    {
        Slide(_shownPosition, onComplete, speedMode);
    }

    public void Hide(Side side, TweenCallback onComplete = null, SpeedMode speedMode = SpeedMode.Slow)
    {
        var parent = transform.parent as RectTransform;
        // Without a RectTransform parent the screen size is used; hiding Left in a 1080-wide
        // parent moves x by -1080. Any other side gives no offset.
        Vector2 size = parent != null ? parent.rect.size : new Vector2(Screen.width, Screen.height);
        Vector3 offset = side == Side.Left ? Vector3.left * size.x : side == Side.Right ? Vector3.right * size.x
            : side == Side.Top ? Vector3.up * size.y : side == Side.Bottom ? Vector3.down * size.y : Vector3.zero;
        Slide(_shownPosition + offset, onComplete, speedMode);
    }

    private void Slide(Vector3 position, TweenCallback onComplete, SpeedMode speedMode)
    {
        // A running slide is killed first, so the newest Show or Hide wins and the old slide's
        // onComplete never runs.
        transform.DOKill();
        if (speedMode == SpeedMode.Fast)
        {
            transform.localPosition = position;
            if (onComplete != null)
                onComplete();
        }
        else
            transform.DOLocalMove(position, _slideDuration).OnComplete(onComplete);
    }
}
