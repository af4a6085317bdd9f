/*
 * Raises OnPeriondEnd about every _period seconds while enabled.
 */
using System;
using UnityEngine;

public class PeriodController : MonoBehaviour
{
    public event Action OnPeriondEnd;

    [SerializeField]
    private float _period;
    private float _time;
    private bool _isEnabled;

    void Update()
    {
        if (_isEnabled == false)
        {
            return;
        }

        // The timer restarts from the current time, so frame overshoot is dropped: with period 2
        // firing at 2.01 s, the next fires after 4.01 s.
        if (_time + _period < Time.time)
        {
            _time = Time.time;
            if (OnPeriondEnd != null)
            {
                OnPeriondEnd();
            }
        }
    }

    public void Reset()
    {
        _time = Time.time;
    }

    /// <summary>
    /// Restarts the timer whenever it toggles.
    /// </summary>
    public void SwitchEnabled()
    {
        _time = Time.time;
        _isEnabled = !_isEnabled;
    }

    public bool IsEnabled()
    {
        return _isEnabled;
    }
}
