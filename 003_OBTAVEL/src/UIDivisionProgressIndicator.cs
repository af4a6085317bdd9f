/*
 * A progress bar: an Image whose fill amount is set at once or tweened, plus tick marks cloned
 * from a template and spread along it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIDivisionProgressIndicator : MonoBehaviour
{
    [SerializeField] private Image _fillingField;
    [SerializeField] private float _fillingDuration = 0.3f;
    [SerializeField] private RectTransform _division;
    private readonly List<GameObject> _divisions = new List<GameObject>();
    private float _fillingValue;

    // Shows the bar split into divisionCount + 1 equal parts by copies of _division.
    public void Activate(int divisionCount)
    {
        gameObject.SetActive(true);
        // Old ticks are destroyed first, so repeated Activate calls don't pile up; the template
        // itself is never in the list.
        _divisions.ForEach(Destroy);
        _divisions.Clear();
        for (int i = 1; _division != null && i <= divisionCount; i++)
        {
            var division = Instantiate(_division, _division.parent);
            // Ticks sit at i/(n+1) of the width: 3 divisions go at 0.25, 0.5 and 0.75. Only the x
            // anchors move; a null template, zero or a negative count gives no ticks.
            division.anchorMin = new Vector2(i / (divisionCount + 1f), division.anchorMin.y);
            division.anchorMax = new Vector2(i / (divisionCount + 1f), division.anchorMax.y);
            division.gameObject.SetActive(true);
            _divisions.Add(division.gameObject);
        }
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void SetFillAmount(float fillAmount, SpeedMode speedMode)
    {
        // Clamped to 0..1; GetFillingValue returns this target even while the tween still runs.
        _fillingValue = Mathf.Clamp01(fillAmount);
        _fillingField.DOKill();
        if (speedMode == SpeedMode.Fast)
            _fillingField.fillAmount = _fillingValue;
        else
            _fillingField.DOFillAmount(_fillingValue, _fillingDuration);
    }

    public float GetFillingValue()
    {
        return _fillingValue;
    }
}
