/*
 * Shows find progress as an icon, an "found/total" text and a slider whose maximum equals the
 * total.
 */
using OBTAVEL;
using UnityEngine;
using UnityEngine.UI;

public class ProgressIndicator : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Text _text;
    [SerializeField] private Slider _slider;

    private int _countForFind;
    private int _counter;

    public void Init(int countForFind, Sprite sprite)
    {
        _countForFind = countForFind;
        _image.sprite = sprite;
        // Also sets the slider maximum. UpdateScore then shows the current counter against the new
        // total, for example "0/5".
        SetCountForFind(countForFind);
        UpdateScore();
    }

    public void IncrementScore()
    {
        // The counter never exceeds the total, so extra finds leave the display at, for example,
        // "5/5".
        if (_counter < _countForFind)
        {
            _counter++;
            UpdateScore();
        }
    }

    private void UpdateScore()
    {
        _text.text = _counter + "/" + _countForFind;
        _slider.value = _counter;
    }

    public void SetCountForFind(int value)
    {
        _countForFind = value;
        _slider.maxValue = value;
    }

    public Vector3 GetIconPosition()
    {
        return _image.transform.position;
    }
}
