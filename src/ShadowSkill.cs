/*
 * Runs one skill button that spawns a shadow clone under the ship and then locks itself for a
 * cooldown, reading level, cooldown and duration from ObscuredPrefs keys that start with saveName.
 * Spawn starts a DOTween timer for the clone and a float tweener counting the cooldown down to 0,
 * whose updates draw the text and fill. tweenCD stays set from the start of a cooldown until
 * onCooldownOver clears it, and both Spawn and onCheckAvailable wait on that. Quit stores seconds
 * since the cooldown began, and OnCheckTime takes the time away off either the live tweener or
 * that stored value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class ShadowSkill : MonoBehaviour
{
    public GameObject shadowPrefab;
    public RectTransform ship;
    public CanvasGroup button;
    public Image image;
    public TextMeshProUGUI text;
    public string saveName;
    public float baseCooldown, baseDuration;

    private Tween tween;
    private Tweener tweenCD;
    private float timeLeft;

    void OnEnable()
    {
        onCheckAvailable();
        ComeBack.OnPlayerComeBack += OnCheckTime;
        GameManager.OnValuesUpdated += onCheckAvailable;
    }

    void OnDisable()
    {
        ComeBack.OnPlayerComeBack -= OnCheckTime;
        GameManager.OnValuesUpdated -= onCheckAvailable;
    }

    /// <summary>
    /// A level of 0 or less, or a missing key, hides the button and blocks clicks. Otherwise the
    /// button is shown but only made clickable when no cooldown runs, so a values update
    /// mid-cooldown can't unlock it.
    /// </summary>
    void onCheckAvailable()
    {
        if (ObscuredPrefs.GetInt(saveName + "Level") <= 0)
        {
            button.interactable = false;
            button.alpha = 0;
        }
        else
        {
            button.alpha = 1;
            if (tweenCD == null)
            {
                button.interactable = true;
            }
        }
    }

    void OnApplicationQuit()
    {
        if (tweenCD != null && tweenCD.IsPlaying())
        {
            // The effective cooldown is the stored value (baseCooldown if unset) cut by
            // baseCooldown times (SkillCDBoost - 1). With 600 stored, a base of 600 and a boost of
            // 1.2: 600 - 120 = 480 seconds.
            float cd = ObscuredPrefs.GetFloat(saveName + "CD", baseCooldown) - (baseCooldown * (ObscuredPrefs.GetFloat("SkillCDBoost", 1) - 1));
            // A positive timeLeft means the tweener was rebuilt from a shorter remaining time, so
            // Elapsed() counts from that point. Adding cd - timeLeft turns it back into seconds
            // since the full start. Example: 100 + 480 - 300 = 280.
            if (timeLeft > 0)
            {
                ObscuredPrefs.SetFloat(saveName + "CDTime", tweenCD.Elapsed() + cd - timeLeft);
            }
            else
            {
                ObscuredPrefs.SetFloat(saveName + "CDTime", tweenCD.Elapsed());
            }
        }
    }

    void OnCheckTime(double time)
    {
        // These are the seconds since the cooldown began, saved at quit; a missing key reads as 0,
        // meaning nothing is pending.
        float shadowCDTime = ObscuredPrefs.GetFloat(saveName + "CDTime");
        if (tweenCD != null && tweenCD.IsPlaying())
        {
            // timeLeft is kept for the conversion at quit; a positive one is the time left that the
            // rebuilt tweener started from.
            timeLeft = (timeLeft > 0 ? timeLeft : ObscuredPrefs.GetFloat(saveName + "CD", baseCooldown) - baseCooldown * (ObscuredPrefs.GetFloat("SkillCDBoost", 1) - 1)) - tweenCD.Elapsed() - (float)time;
            if (timeLeft > 0)
            {
                button.interactable = false;
                // The tweener is rebuilt to count from timeLeft over timeLeft seconds. On a second
                // return with timeLeft 300, 50 seconds run since the rebuild and 40 away: 300 - 50
                // - 40 = 210.
                tweenCD.ChangeStartValue(timeLeft, timeLeft);
            }
            else
            {
                onCooldownOver();
            }
        }
        else if (shadowCDTime > 0)
        {
            float cd = ObscuredPrefs.GetFloat(saveName + "CD", baseCooldown) - (baseCooldown * (ObscuredPrefs.GetFloat("SkillCDBoost", 1) - 1));
            // On a start after quitting, with cd 480, 290 saved and 100 away, timeLeft is 90 and a
            // 90-second tweener starts. timeLeft stays 90, so a later quit stores Elapsed + 480 -
            // 90.
            timeLeft = cd - shadowCDTime - (float)time;
            if (timeLeft > 0)
            {
                button.interactable = false;
                tweenCD = DOVirtual.Float(timeLeft, 0, timeLeft, onCooldown).OnComplete(onCooldownOver);
            }
            else
            {
                onCooldownOver();
            }
            // Cleared so that the saved time counts for only one return.
            ObscuredPrefs.SetFloat(saveName + "CDTime", 0);
        }
    }

    public void Spawn()
    {
        // A clone already in the scene or a running cooldown makes the click do nothing.
        if (GameObject.FindWithTag("ShadowClone") == null && tweenCD == null)
        {
            MasterAudio.PlaySound("button");
            button.interactable = false;
            RectTransform shadowClone = Instantiate(shadowPrefab).GetComponent<RectTransform>();
            shadowClone.SetParent(ship, false);

            tween.Kill();
            // The stored duration (baseDuration if none is set) is lengthened by baseDuration
            // times (SkillDurationRelicBoost - 1).
            tween = DOVirtual.DelayedCall(ObscuredPrefs.GetFloat(saveName + "Duration", baseDuration) + baseDuration * (ObscuredPrefs.GetFloat("SkillDurationRelicBoost", 1) - 1), onOver);
            float cd = ObscuredPrefs.GetFloat(saveName + "CD", baseCooldown) - (baseCooldown * (ObscuredPrefs.GetFloat("SkillCDBoost", 1) - 1));
            tweenCD = DOVirtual.Float(cd, 0, cd, onCooldown).OnComplete(onCooldownOver);
        }
    }

    void onOver()
    {
        Debug.Log("Shadow Over");
    }

    void onCooldown(float val)
    {
        System.TimeSpan t = TimeSpan.FromSeconds(val);
        // Shows minutes and seconds left, padding single-digit seconds with a zero: 125.7 gives
        // 2:05. Whole hours are dropped, since TimeSpan.Minutes excludes them.
        if (t.Seconds > 9)
            text.text = t.Minutes + ":" + t.Seconds;
        else
            text.text = t.Minutes + ":0" + t.Seconds;
        
        image.fillAmount = 1 - tweenCD.ElapsedPercentage();
    }

    void onCooldownOver()
    {
        button.interactable = true;
        text.text = string.Empty;
        tweenCD.Kill();
        timeLeft = 0;
        // With tweenCD and timeLeft cleared, no cooldown is running, and the next quit or return
        // works from the full cooldown.
        tweenCD = null;
    }
}
