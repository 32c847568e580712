/*
 * Measures how long the app was away and reports the gap in seconds through the static
 * OnPlayerComeBack event. The current time is saved as a string on pause and on quit. It is read
 * back at Start and on a resume that follows a pause.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class ComeBack : MonoBehaviour {
    public delegate void PlayerComeBack(double time);
    public static event PlayerComeBack OnPlayerComeBack;
    // Unity also sends an unpause after Awake at start; only a resume after a pause counts here.
    private bool wasPaused;

    void Start() {
        startApp();
    }

    void OnApplicationPause(bool paused) {
        if (Application.platform == RuntimePlatform.WindowsEditor) {
            return;
        }

        if (paused) {

            wasPaused = true;
            ObscuredPrefs.SetString("SysTime", "" + System.DateTime.Now);

        } else if (wasPaused) {

            startApp();

        }
    }

    void OnApplicationQuit() {
        ObscuredPrefs.SetString("SysTime", "" + System.DateTime.Now);
    }

    private void startApp() {
        Debug.Log("START APP");
        if (ObscuredPrefs.HasKey("SysTime")) {
            // The saved time is stored as text and parsed back here. For example, saved at
            // 10:00:00 and resumed at 10:05:00 gives 300 seconds. A gap of zero or less raises no
            // event.
            TimeSpan difference = System.DateTime.Now - System.DateTime.Parse(ObscuredPrefs.GetString("SysTime"));
            double timePassed = difference.TotalSeconds;

            if (timePassed > 0 && OnPlayerComeBack != null) {
                OnPlayerComeBack(timePassed);
            }
        }
    }
}
