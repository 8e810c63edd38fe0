using System;
using UnityEngine;

/// <summary>
/// Counts whole seconds down in real time (unaffected by Time.timeScale). OnCountDown gets the
/// remaining seconds after each second; OnCountDownFinish fires once when it reaches 0.
/// </summary>
public class CountDownUtil : MonoBehaviour
{
    public Action<long> OnCountDown;
    public Action OnCountDownFinish;

    private long _remainTime;
    private float _elapsed;
    private bool _counting;

    public void StartCountDown(long seconds)
    {
        _remainTime = seconds;
        _elapsed = 0;
        _counting = true;
    }

    /// <summary>
    /// Stops counting; clear also sets the remaining time to 0.
    /// </summary>
    public void StopCountDown(bool clear)
    {
        _counting = false;
        _elapsed = 0;
        if (clear)
        {
            _remainTime = 0;
        }
    }

    public long GetRemainTime()
    {
        return _remainTime;
    }

    public void SetRemainTime(long seconds)
    {
        _remainTime = seconds;
    }

    private void Update()
    {
        if (!_counting)
        {
            return;
        }
        _elapsed += Time.unscaledDeltaTime;
        while (_counting && _remainTime > 0 && _elapsed >= 1f)
        {
            _elapsed -= 1f;
            _remainTime--;
            if (OnCountDown != null)
            {
                OnCountDown(_remainTime);
            }
        }
        if (_counting && _remainTime <= 0)
        {
            _counting = false;
            _remainTime = 0;
            if (OnCountDownFinish != null)
            {
                OnCountDownFinish();
            }
        }
    }
}
