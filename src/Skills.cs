/*
 * Drives a panel of five skill buttons: a shadow clone and four timed boosts for crew damage, crew
 * speed, tap damage and coins. Each boost writes its multiplier key (the stored boost, default 2)
 * to ObscuredPrefs and calls GameManager.UpdateValues. A DelayedCall for its duration then resets
 * the multiplier to 1, and only then does its countdown tweener start, redrawing text and fill
 * until its OnComplete re-enables the button. The shadow's cooldown starts at spawn instead, and
 * it is the only one saved on quit and caught up on return.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Skills : MonoBehaviour
{
    public GameObject shadowPrefab;
    public RectTransform ship;

    public Button buttonShadow;
    public Image imageShadowCD;
    public TextMeshProUGUI textShadow;

    public Button buttonCrewDamage;
    public Image imageCrewDamageCD;
    public TextMeshProUGUI textCrewDamage;

    public Button buttonCrewSpeed;
    public Image imageCrewSpeedCD;
    public TextMeshProUGUI textCrewSpeed;

    public Button buttonTapDamage;
    public Image imageTapDamageCD;
    public TextMeshProUGUI textTapDamage;

    public Button buttonCoinBoost;
    public Image imageCoinBoostCD;
    public TextMeshProUGUI textCoinBoost;

    private Tween shadowTween;
    private Tweener shadowTweenCD;

    private Tween crewDamageTween;
    private Tweener crewDamageTweenCD;

    private Tween crewSpeedTween;
    private Tweener crewSpeedTweenCD;

    private Tween tapDamageTween;
    private Tweener tapDamageTweenCD;

    private Tween coinBoostTween;
    private Tweener coinBoostTweenCD;

    private void OnEnable()
    {
        ComeBack.OnPlayerComeBack += OnCheckTime;
    }

    private void OnDisable()
    {
        ComeBack.OnPlayerComeBack -= OnCheckTime;
    }

    private void OnApplicationQuit()
    {
        // The seconds run on the shadow cooldown are stored under PanelShadowCDTime. The tweener
        // always starts from the full ShadowCD, and Goto moves its position, so Elapsed is already
        // the time since the full start.
        if (shadowTweenCD != null && shadowTweenCD.IsPlaying())
        {
            ObscuredPrefs.SetFloat("PanelShadowCDTime", shadowTweenCD.Elapsed());
        }
    }

    private void OnCheckTime(double time)
    {
        float shadowCDTime = ObscuredPrefs.GetFloat("PanelShadowCDTime");
        if (shadowTweenCD != null && shadowTweenCD.IsPlaying())
        {
            // With a live tweener, the time left is the full ShadowCD (default 600) minus the
            // seconds run and the time away. With 200 run and 100 away, 300 remain, and Goto jumps
            // the tweener to 300 seconds and keeps it playing; 0 or less ends it now.
            float timeLeft = ObscuredPrefs.GetFloat("ShadowCD", 600) - shadowTweenCD.Elapsed() - (float)time;
            if (timeLeft > 0)
            {
                shadowTweenCD.Goto(shadowTweenCD.Elapsed() + (float)time, true);
            }
            else
            {
                onShadowCooldownOver();
            }
        }
        else if (shadowCDTime > 0)
        {
            float cd = ObscuredPrefs.GetFloat("ShadowCD", 600);
            // On a start after quitting, with 250 seconds saved and 100 away from a 600-second
            // cooldown, 250 remain.
            float timeLeft = cd - shadowCDTime - (float)time;
            if (timeLeft > 0)
            {
                buttonShadow.interactable = false;
                shadowTweenCD = DOVirtual.Float(cd, 0, cd, onShadowCooldown).OnComplete(onShadowCooldownOver);
                // The tweener is sent on by the seconds already run and the time away, so it ends
                // when the cooldown does.
                shadowTweenCD.Goto(shadowCDTime + (float)time, true);
            }
            else
            {
                onShadowCooldownOver();
            }
            // Reset so that the saved time is used only once.
            ObscuredPrefs.SetFloat("PanelShadowCDTime", 0);
        }
    }

    public void SpawnShadow()
    {
        // Only a clone already in the scene blocks the spawn here; during the cooldown the button
        // itself stays non-interactable.
        if (GameObject.FindWithTag("ShadowClone") == null)
        {
            buttonShadow.interactable = false;
            RectTransform shadowClone = Instantiate(shadowPrefab).GetComponent<RectTransform>();
            shadowClone.SetParent(ship, false);

            shadowTween.Kill();
            // The clone lifetime defaults to 30 seconds, and the cooldown below starts at the same
            // moment, so it includes that time.
            shadowTween = DOVirtual.DelayedCall(ObscuredPrefs.GetFloat("ShadowDuration", 30), onShadowOver);
            float cd = ObscuredPrefs.GetFloat("ShadowCD", 600);
            shadowTweenCD = DOVirtual.Float(cd, 0, cd, onShadowCooldown).OnComplete(onShadowCooldownOver);
        }
    }

    void onShadowOver()
    {
        Debug.Log("Shadow Over");
    }

    void onShadowCooldown(float val)
    {
        // While shadowTween is playing, the text and fill are left alone, though the cooldown
        // tweener keeps counting from the spawn.
        if (shadowTween == null || !shadowTween.IsPlaying())
        {
            System.TimeSpan t = System.TimeSpan.FromSeconds(val);
            if (t.Seconds > 9)
                textShadow.text = t.Minutes + ":" + t.Seconds;
            else
                textShadow.text = t.Minutes + ":0" + t.Seconds;

            // With 150 of 600 seconds run, the fill is 1 - 0.25 = 0.75.
            imageShadowCD.fillAmount = 1 - shadowTweenCD.ElapsedPercentage();
        }
    }

    void onShadowCooldownOver()
    {
        buttonShadow.interactable = true;
        textShadow.text = string.Empty;
        shadowTweenCD.Kill();
    }

    public void BoostCrewDamage()
    {
        buttonCrewDamage.interactable = false;
        // Sets the active multiplier to the stored boost (2 if unset) and pushes it out with
        // UpdateValues; onBoostCrewDamageOver later puts it back to 1.
        ObscuredPrefs.SetFloat("CrewDPSMultiplier", ObscuredPrefs.GetFloat("CrewDPSBoost", 2));
        crewDamageTween.Kill();
        // The earlier timer is killed first, so only this call's DelayedCall can reset the
        // multiplier.
        crewDamageTween = DOVirtual.DelayedCall(ObscuredPrefs.GetFloat("CrewDPSMultiplierDuration", 30), onBoostCrewDamageOver);
        GameManager.UpdateValues();
    }

    void onBoostCrewDamageOver()
    {
        ObscuredPrefs.SetFloat("CrewDPSMultiplier", 1);
        GameManager.UpdateValues();
        // The countdown starts only after the boost ends, so a full cycle lasts the duration plus
        // the cooldown: 30 + 600 = 630 seconds with the defaults.
        float cd = ObscuredPrefs.GetFloat("CrewDPSMultiplierCD", 600);
        crewDamageTweenCD = DOVirtual.Float(cd, 0, cd, onBoostCrewDamageCooldown).OnComplete(onBoostCrewDamageCooldownOver);
    }

    void onBoostCrewDamageCooldown(float val)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(val);
        if (t.Seconds > 9)
            textCrewDamage.text = t.Minutes + ":" + t.Seconds;
        else
            textCrewDamage.text = t.Minutes + ":0" + t.Seconds;

        imageCrewDamageCD.fillAmount = 1 - crewDamageTweenCD.ElapsedPercentage();
    }

    void onBoostCrewDamageCooldownOver()
    {
        buttonCrewDamage.interactable = true;
        textCrewDamage.text = string.Empty;
    }

    public void BoostCrewSpeed()
    {
        buttonCrewSpeed.interactable = false;
        ObscuredPrefs.SetFloat("CrewIASMultiplier", ObscuredPrefs.GetFloat("CrewIASBoost", 2));
        crewSpeedTween.Kill();
        crewSpeedTween = DOVirtual.DelayedCall(ObscuredPrefs.GetFloat("CrewIASMultiplierDuration", 30), onBoostCrewSpeedOver);
        GameManager.UpdateValues();
    }

    void onBoostCrewSpeedOver()
    {
        ObscuredPrefs.SetFloat("CrewIASMultiplier", 1);
        GameManager.UpdateValues();
        // The default of 1800 seconds shows as 30:00 when the countdown starts.
        float cd = ObscuredPrefs.GetFloat("CrewIASMultiplierCD", 1800);
        crewSpeedTweenCD = DOVirtual.Float(cd, 0, cd, onBoostCrewSpeedCooldown).OnComplete(onBoostCrewSpeedCooldownOver);
    }

    void onBoostCrewSpeedCooldown(float val)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(val);
        if (t.Seconds > 9)
            textCrewSpeed.text = t.Minutes + ":" + t.Seconds;
        else
            textCrewSpeed.text = t.Minutes + ":0" + t.Seconds;

        imageCrewSpeedCD.fillAmount = 1 - crewSpeedTweenCD.ElapsedPercentage();
    }

    void onBoostCrewSpeedCooldownOver()
    {
        buttonCrewSpeed.interactable = true;
        textCrewSpeed.text = string.Empty;
    }

    public void BoostTapDamage()
    {
        buttonTapDamage.interactable = false;
        // Same cycle as crew damage with its own keys: TapDamageBoost defaults to 2, the duration
        // to 30 seconds and the cooldown that follows to 1200.
        ObscuredPrefs.SetFloat("TapDamageMultiplier", ObscuredPrefs.GetFloat("TapDamageBoost", 2));
        tapDamageTween.Kill();
        tapDamageTween = DOVirtual.DelayedCall(ObscuredPrefs.GetFloat("TapDamageMultiplierDuration", 30), onBoostTapDamageOver);
        GameManager.UpdateValues();
    }

    void onBoostTapDamageOver()
    {
        ObscuredPrefs.SetFloat("TapDamageMultiplier", 1);
        GameManager.UpdateValues();
        float cd = ObscuredPrefs.GetFloat("TapDamageMultiplierCD", 1200);
        tapDamageTweenCD = DOVirtual.Float(cd, 0, cd, onBoostTapDamageCooldown).OnComplete(onBoostTapDamageCooldownOver);
    }

    void onBoostTapDamageCooldown(float val)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(val);
        if (t.Seconds > 9)
            textTapDamage.text = t.Minutes + ":" + t.Seconds;
        else
            textTapDamage.text = t.Minutes + ":0" + t.Seconds;

        imageTapDamageCD.fillAmount = 1 - tapDamageTweenCD.ElapsedPercentage();
    }

    void onBoostTapDamageCooldownOver()
    {
        buttonTapDamage.interactable = true;
        textTapDamage.text = string.Empty;
    }

    public void BoostCoinDrop()
    {
        buttonCoinBoost.interactable = false;
        // The coin boost follows the same cycle, but its duration and cooldown keys start with
        // CoinBoost, not with the multiplier's name.
        ObscuredPrefs.SetFloat("CoinMultiplier", ObscuredPrefs.GetFloat("CoinBoost", 2));
        coinBoostTween.Kill();
        coinBoostTween = DOVirtual.DelayedCall(ObscuredPrefs.GetFloat("CoinBoostMultiplierDuration", 30), onBoostCoinOver);
        GameManager.UpdateValues();
    }

    void onBoostCoinOver()
    {
        ObscuredPrefs.SetFloat("CoinMultiplier", 1);
        GameManager.UpdateValues();
        // 1200 seconds shows as 20:00 when the countdown starts.
        float cd = ObscuredPrefs.GetFloat("CoinBoostMultiplierCD", 1200);
        coinBoostTweenCD = DOVirtual.Float(cd, 0, cd, onBoostCoinCooldown).OnComplete(onBoostCoinCooldownOver);
    }

    void onBoostCoinCooldown(float val)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(val);
        if (t.Seconds > 9)
            textCoinBoost.text = t.Minutes + ":" + t.Seconds;
        else
            textCoinBoost.text = t.Minutes + ":0" + t.Seconds;

        imageCoinBoostCD.fillAmount = 1 - coinBoostTweenCD.ElapsedPercentage();
    }

    void onBoostCoinCooldownOver()
    {
        buttonCoinBoost.interactable = true;
        textCoinBoost.text = string.Empty;
    }
}
