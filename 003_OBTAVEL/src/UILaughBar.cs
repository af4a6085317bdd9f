using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILaughBar : MonoBehaviour
{
    #region Inspector fields

    [SerializeField] private float _fillingSpeed;
    [SerializeField] private Image _fillingField;

    #endregion

    #region Public Methods

    /// <summary>
    /// Tweens the fill toward fillAmount, using _fillingSpeed as the tween duration. DOKill stops
    /// an older tween first, so that tween's completion cannot hide the bar. Positive targets show
    /// the bar.
    /// </summary>
    public void SetFillAmount(float fillAmount)
    {
        _fillingField.DOKill();
        if (fillAmount > 0) {
            gameObject.SetActive(true);
        }
        _fillingField.DOFillAmount(fillAmount, _fillingSpeed).OnComplete(delegate {
            // The bar hides only once a tween to exactly 0 or exactly 1 completes. A target of 0.5
            // leaves it visible.
            if (new List<float> {0, 1}.Contains(fillAmount)) {
                gameObject.SetActive(false);
            }
        });
    }

    #endregion
}
