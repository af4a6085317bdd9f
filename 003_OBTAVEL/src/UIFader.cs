/*
 * Fades the alpha of the object's Image with DOTween, killing any running tween on it first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIFader : MonoBehaviour
{
    public void SmoothFade(float alpha, float duration, TweenCallback onComplete = null)
    {
        var image = GetComponent<Image>();
        image.DOKill();
        image.DOFade(alpha, duration).OnComplete(onComplete);
    }
}
