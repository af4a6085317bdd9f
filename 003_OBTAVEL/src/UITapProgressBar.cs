using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITapProgressBar : MonoBehaviour
{
    #region Inspector fields

    [SerializeField] private float _fillingSpeed;
    [SerializeField] private Image _fillingField;

    #endregion

    #region Public Methods

    /// <summary>
    /// Unlike the laugh bar, this never hides the bar itself. A tween to 0 leaves it active until
    /// SetActive(false) is called. DOKill drops any tween in progress first.
    /// </summary>
    public void SetFillAmount(float fillAmount)
    {
        _fillingField.DOKill();
        if (fillAmount > 0) {
            gameObject.SetActive(true);
        }
        _fillingField.DOFillAmount(fillAmount, _fillingSpeed);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    #endregion
}
