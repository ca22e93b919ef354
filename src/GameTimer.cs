/*
 * Shows a countdown from a Timer created with 60 in Awake, redrawing the label whenever TimeLeft
 * changes and raising OnEndTime when the timer reports time over. The last awakened instance is
 * reachable through Instance, and OnUpdate fires every frame.
 */
using UnityEngine;
using System;
using System.Text;
using TMPro;
using Assets.Scripts.Core.Helpers;

public class GameTimer : MonoBehaviour {
    public TextMeshProUGUI label;

    public event Action OnUpdate;
    public float timeLeft {
        get { return (float)_timer.TimeLeft; }
    }
    public event Action OnEndTime;

    public static GameTimer Instance;

    public Timer _timer;
    StringBuilder builder;

    void Update () {
        OnUpdate.SafeInvoke();
    }

    public void Awake () {
        Instance = this;
        _timer = new Timer(60);
        _timer.OnTimeOver += OnTimeEnd;
        _timer.TimeLeft.Bind(OnTimeChange);
    }

    void OnTimeEnd () {
        OnEndTime.SafeInvoke();
    }

    public void StartTimer () {
        _timer.Start();
    }

    public void SetBaseTime (float time) {
        _timer._baseTime = time;
        // The label shows the smaller of the new base time and the time left, so a base of 30 with
        // 45 left displays 30.
        OnTimeChange(Mathf.Min(_timer._baseTime,(float)_timer.TimeLeft));
    }

    public void Stop () {
        _timer.Stop();
    }

    public void AddTime (float time) {
        _timer.AddTime(time);
    }

    public void Resume () {
        _timer.Resume();
    }

    public void Restart () {
        _timer.Restart();
    }

    private void OnTimeChange (float time) {
        // Rounded up, so 0.2 seconds left still shows 1.
        label.text = Mathf.Ceil(time).ToString();
    }

    void OnDestroy () {
        _timer.OnTimeOver -= OnTimeEnd;
        _timer.TimeLeft.UnBind(OnTimeChange);
    }
}
