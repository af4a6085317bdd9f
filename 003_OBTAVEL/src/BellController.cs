/*
 * Simulates an analog clock running on sped-up game time: it turns the minute and hour hands and
 * can fire a swinging, ringing alarm when the clock reaches the alarm time. StartBell parses the
 * start and alarm times, sets the hands and switches state to Process. Update then calls
 * BellProcess every frame, but only while in that state. Alarm moves state to Alarm, which pauses
 * ticking until the DOTween sequence finishes and sets the state back.
 */
using DG.Tweening;
using OBTAVEL;
using System;
using System.Linq;
using UnityEngine;

public class BellController : MonoBehaviour
{
    public BellState state;
    /// <summary>
    /// One clock minute passes every 60/acceleration real seconds, so 60 gives one minute per
    /// second.
    /// </summary>
    [Range(1, 900)] [SerializeField] private float acceleration;
    [SerializeField] private Transform _minutesArrow;
    [SerializeField] private Transform _hoursArrow;
    [SerializeField] private float _alarmDuration;

    [SerializeField] private bool _autoAlarm;
    [SerializeField] private bool _playOnAwake;

    private TimeSpan _startTime;
    private TimeSpan _alarmTime;

    private float _clockHourAngleStep;
    private float _clockMinutesAngleStep;

    private int _minutesPassed = 0;

    private float time = 0;

    private void Awake()
    {
        _clockHourAngleStep = 30;
        _clockMinutesAngleStep = 6;
        state = BellState.Initialized;

        if(_playOnAwake)
            StartBell("05:00");
    }

    private void Update()
    {
        if (state != BellState.Process)
            return;

        BellProcess();
    }

    private void BellProcess()
    {
        // Real seconds since the last tick, scaled by acceleration; a tick happens once this
        // reaches 60.
        float timer = (Time.time - time) * acceleration;

        if (timer >= 60f)
        {
            time = Time.time;
            _minutesPassed++;

            // The hands turn by negative z angles, 6° per minute.
            _minutesArrow.transform.eulerAngles -= new Vector3(0, 0, _clockMinutesAngleStep);
            _startTime += new TimeSpan(0, 1, 0);
            // Keeps a 12-hour clock: 11:59 plus one minute gives 12:00, which wraps to 0:00.
            if (_startTime.Hours >= 12)
                _startTime = new TimeSpan(_startTime.Hours % 12, _startTime.Minutes, 0);
        }

        // The counter starts at the start minute, so the hour hand steps 30° when the minute hand
        // reaches the top. For example, from 05:45 this takes 15 ticks.
        if (_minutesPassed == 60)
        {
            _minutesPassed = 0;
            _hoursArrow.transform.eulerAngles -= new Vector3(0, 0, _clockHourAngleStep);
        }

        if (!_autoAlarm)
            return;

        if (_startTime == _alarmTime)
            Alarm();
    }

    public void StartBell(string startTime, string alarmTime = "06:00")
    {
        _startTime = ConvertToTimeSpan(startTime);
        _alarmTime = ConvertToTimeSpan(alarmTime);

        // The hour hand is placed by whole hours only, so 05:45 points exactly at 5.
        _hoursArrow.transform.eulerAngles = new Vector3(0, 0, -_clockHourAngleStep * _startTime.Hours);
        _minutesArrow.transform.eulerAngles = new Vector3(0, 0, -_clockMinutesAngleStep * _startTime.Minutes);
        _minutesPassed = _startTime.Minutes;

        state = BellState.Process;
        time = Time.time;
    }

    public void Alarm(bool stopAfterAlarm = false)
    {
        state = BellState.Alarm;

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DORotate(new Vector3(0f, 0, -3), _alarmDuration));
        seq.Append(transform.DORotate(new Vector3(0f, 0, 3), _alarmDuration));
        // Ten loops of two swings, lasting 20 × _alarmDuration in all.
        seq.SetLoops(10);
        seq.OnComplete(() => 
        {
            transform.eulerAngles = Vector3.zero;
            state = stopAfterAlarm ? BellState.Initialized : BellState.Process;
            OBTAVEL.Audio.AudioControllerBase.StopSound("alarm_clock");
        });

        AudioController.PlaySound("alarm_clock", StreamGroup.FX, loop: true);
    }

    /// <summary>
    /// Expects "HH:MM". With no colon, both parts are the whole string, so "7" gives 7:07.
    /// Non-numeric text makes int.Parse throw.
    /// </summary>
    private TimeSpan ConvertToTimeSpan(string time)
    {
        string[] parts = time.Split(new char[]{':'});

        int hours = int.Parse(parts.First());
        int minutes = int.Parse(parts.Last());

        return new TimeSpan(hours, minutes, 0);
    }
}
