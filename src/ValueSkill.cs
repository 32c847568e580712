/*
 * Runs one value-boost button whose keys start with saveName. A click sets the multiplier key to
 * the stored boost for a duration and then back to 1, calling GameManager.UpdateValues after each
 * change. The cooldown tweener starts on the same click, so it covers the boost too. Quit stores
 * seconds since the full cooldown began, and OnCheckTime subtracts the time away from the live
 * tweener or from that stored value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class ValueSkill : MonoBehaviour
{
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
        // The multiplier is reset to 1 on each enable, since the duration timer does not outlast a
        // quit and a raised multiplier would otherwise outlive it.
        onBoostOver();
        onCheckAvailable();
        ComeBack.OnPlayerComeBack += OnCheckTime;
        GameManager.OnValuesUpdated += onCheckAvailable;
    }

    void OnDisable()
    {
        ComeBack.OnPlayerComeBack -= OnCheckTime;
        GameManager.OnValuesUpdated -= onCheckAvailable;
    }

    void onCheckAvailable()
    {
        if(ObscuredPrefs.GetInt(saveName + "Level") <= 0)
        {
            button.interactable = false;
            button.alpha = 0;
        }
        else
        {
            button.alpha = 1;
            if(tweenCD == null)
            {
                button.interactable = true;
            }
        }
    }

    void OnApplicationQuit()
    {
        if (tweenCD != null && tweenCD.IsPlaying())
        {
            float cd = ObscuredPrefs.GetFloat(saveName + "CD", baseCooldown) - (baseCooldown * (ObscuredPrefs.GetFloat("SkillCDBoost", 1) - 1));
            // A positive timeLeft means the tweener was rebuilt from that remaining time. With cd
            // 480, timeLeft 90 and 30 elapsed, the saved value is 30 + 480 - 90 = 420 seconds
            // since the full start.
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
        float skillCDTime = ObscuredPrefs.GetFloat(saveName + "CDTime");
        if (tweenCD != null && tweenCD.IsPlaying())
        {
            // timeLeft is what remains after the time away; 0 or less ends the cooldown now.
            timeLeft = (timeLeft > 0 ? timeLeft : ObscuredPrefs.GetFloat(saveName + "CD", baseCooldown) - (baseCooldown * (ObscuredPrefs.GetFloat("SkillCDBoost", 1) - 1))) - tweenCD.Elapsed() - (float)time;
            if (timeLeft > 0)
            {
                button.interactable = false;
                // Rebuilds the tweener to run from timeLeft down to 0 over timeLeft seconds, so
                // its fill starts again from full.
                tweenCD.ChangeStartValue(timeLeft, timeLeft);
            }
            else
            {
                onBoostCooldownOver();
            }
        }
        else if (skillCDTime > 0)
        {
            float cd = ObscuredPrefs.GetFloat(saveName + "CD", baseCooldown) - (baseCooldown * (ObscuredPrefs.GetFloat("SkillCDBoost", 1) - 1));
            // With 290 saved from a 480-second cooldown and 100 away, 90 are left; at 0 or less
            // the cooldown ended while away, and the button is released at once.
            timeLeft = cd - skillCDTime - (float)time;
            if (timeLeft > 0)
            {
                button.interactable = false;
                tweenCD = DOVirtual.Float(timeLeft, 0, timeLeft, onBoostCooldown).OnComplete(onBoostCooldownOver);
            }
            else
            {
                onBoostCooldownOver();
            }
            ObscuredPrefs.SetFloat(saveName + "CDTime", 0);
        }
    }

    public void Spawn()
    {
        if (tweenCD == null)
        {
            MasterAudio.PlaySound("button");
            button.interactable = false;
            // The stored boost defaults to 1, so with no boost key set the multiplier stays
            // unchanged.
            ObscuredPrefs.SetFloat(saveName + "Multiplier", ObscuredPrefs.GetFloat(saveName + "Boost", 1));
            tween.Kill();
            // The boost lasts the stored duration plus baseDuration times (SkillDurationRelicBoost
            // - 1): 30 + 30 × 0.5 = 45 seconds at a boost of 1.5.
            tween = DOVirtual.DelayedCall(ObscuredPrefs.GetFloat(saveName + "Duration", baseDuration) + baseDuration * (ObscuredPrefs.GetFloat("SkillDurationRelicBoost", 1) - 1), onBoostOver);
            float cd = ObscuredPrefs.GetFloat(saveName + "CD", baseCooldown) - (baseCooldown * (ObscuredPrefs.GetFloat("SkillCDBoost", 1) - 1));
            tweenCD = DOVirtual.Float(cd, 0, cd, onBoostCooldown).OnComplete(onBoostCooldownOver);
            
            GameManager.UpdateValues();
        }
    }

    void onBoostOver()
    {
        ObscuredPrefs.SetFloat(saveName + "Multiplier", 1);
        GameManager.UpdateValues();
    }

    void onBoostCooldown(float val)
    {
        System.TimeSpan t = TimeSpan.FromSeconds(val);
        if (t.Seconds > 9)
            text.text = t.Minutes + ":" + t.Seconds;
        else
            text.text = t.Minutes + ":0" + t.Seconds;

        image.fillAmount = 1 - tweenCD.ElapsedPercentage();
    }

    void onBoostCooldownOver()
    {
        button.interactable = true;
        text.text = string.Empty;
        // With tweenCD and timeLeft cleared, Spawn and onCheckAvailable can unlock the button, and
        // the next quit or return starts from the full cooldown.
        tweenCD.Kill();
        timeLeft = 0;
        tweenCD = null;
    }
}
