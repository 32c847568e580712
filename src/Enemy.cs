/*
 * Sets an enemy's health and rewards from the current level, animates it once FisherGuy passes
 * itself to init, and takes damage until its health reaches zero. Bosses also run a 30 s timer
 * that ends in FisherGuy.DespawnBoss. On death it calls the given callback and hands its gold, or
 * gems for a guardian, scaled by the stored multiplier to FisherGuy.GetNextEnemy. Then it kills
 * its tweens and destroys itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class Enemy : MonoBehaviour
{
    public string enemyName;
    public TextMeshProUGUI nameText;
    public RectTransform img;
    public Sprite normalFrame;
    public Sprite attackFrame;
    public GameObject lifeBar;
    public GameObject timeBar;
    public Image life;
    public Image time;
    public TextMeshProUGUI lifeText;
    public TextMeshProUGUI timeText;

    public bool isBoss = false;
    public bool isGuardian = false;
    public bool isGoldCreep = false;

    FisherGuy fisher;

    double gold;
    double gems;

    double maxHealth;
    double health;

    Tweener timeTween;
    Tweener morphTween;
    Tween frameTween;


    double calcValGems = 1.005;
    double calcVal = 1.3;
    double calcValBoss = 5;

    void Start()
    {
        // Health grows 30% per level: 30 at level 1 and 39 at level 2, with bosses taking five
        // times that (150 at level 1). Boss gold is round(5 × 1.3^level), which is 6 at level 1
        // because 6.5 rounds to even; ordinary gold is round(1.3^level), which is 1 at level 1,
        // and ten times that for a gold creep.
        maxHealth = System.Math.Round(30 * System.Math.Pow(calcVal, GameManager.getCurrentLevel() - 1));
        if (isBoss)
        {
            maxHealth *= 5;
            gold = System.Math.Round(calcValBoss * System.Math.Pow(calcVal, GameManager.getCurrentLevel()));
            gold *= ObscuredPrefs.GetFloat("GoldDropBoost",1);
            if (isGuardian){
                // Gems are set only for a boss flagged as guardian; round(1.005^level) stays 1
                // until about level 82.
                gems = System.Math.Round(System.Math.Pow(calcValGems, GameManager.getCurrentLevel()));
            }
        }
        else
        {
            gold = System.Math.Round(System.Math.Pow(calcVal, GameManager.getCurrentLevel()));
            if (isGoldCreep){
                gold *= 10;
                gold *= ObscuredPrefs.GetFloat("SkullGoldDropBoost",1);
            }
        }
        health = maxHealth;
    }

    public void Resize(){
        img.GetComponent<Image>().SetNativeSize();
    }
	
    public void init(FisherGuy guy)
    {
        nameText.text = enemyName;
        lifeBar.SetActive(true);
        life.fillAmount = 1;
        lifeText.text = NumberGenerator.ConvertToShortNumber(health);
        fisher = guy;

        if (isBoss)
        {
            timeBar.SetActive(true);
            time.fillAmount = 1;
            timeText.text = "30.0s";
            // Counts from 30 down to 0 over 30 s of scaled time; onTimeUp fires unless the boss
            // dies first.
            timeTween = DOVirtual.Float(30, 0, 30, onTimeUpdate).OnComplete(onTimeUp);
        }
        // Two delayed calls hand off to each other to flip the sprite every 0.5 s; each one is
        // stored in frameTween, so a single Kill stops the cycle.
        frameTween = DOVirtual.DelayedCall(0.5f, setAttackFrame,true);
		// Height shrinks by 15 and back, looping forever.
		morphTween = img.DOSizeDelta(new Vector2(img.sizeDelta.x,img.sizeDelta.y -15),0.5f,false).SetLoops(-1,LoopType.Yoyo);
    }

    void setNormalFrame()
    {
        img.GetComponent<Image>().sprite = normalFrame;
        frameTween = DOVirtual.DelayedCall(0.5f, setAttackFrame,true);
    }

    void setAttackFrame()
    {
        img.GetComponent<Image>().sprite = attackFrame;
        frameTween = DOVirtual.DelayedCall(0.5f, setNormalFrame,true);
    }


    void onTimeUpdate(float val)
    {
        // Rounds to tenths, so 12.34 shows as "12.3s".
        var remain = Mathf.Round(val * 10) / 10;

        timeText.text = remain.ToString() + "s";

        time.fillAmount = val / 30;
    }

    void onTimeUp()
    {
        lifeBar.SetActive(false);
        timeBar.SetActive(false);
        nameText.text = string.Empty;
        img.GetComponent<Image>().sprite = normalFrame;
        frameTween.Kill();
        morphTween.Kill();
        img.sizeDelta = new Vector2(240,195);
        fisher.DespawnBoss();
    }

    public void PrepareDestroy()
    {
        if (timeTween != null)
        {
            timeTween.Kill();
        }

        if (frameTween != null)
        {
            frameTween.Kill();
        }

		if (morphTween != null)
        {
            morphTween.Kill();
        }
        Destroy(gameObject);

    }

    public void GetDamage(double val, TweenCallback onDie)
    {
        health -= val;
        // Same test as health <= 0.
        if (health - 1 <= -1)
        {
            if (isBoss)
            {
                // Cleared before onDie, so GameManager's handler sees the boss as beaten and
                // advances the minion count.
                ObscuredPrefs.SetBool("BossEscaped", false);
            }
            onDie();
            float cmulti = ObscuredPrefs.GetFloat("CoinMultiplier", 1);
            float gmulti = ObscuredPrefs.GetFloat("GemMultiplier", 1);
            if (isGuardian){
                fisher.GetNextEnemy(gems * gmulti, true);
            }
            else
            {
                fisher.GetNextEnemy(gold * cmulti, false);
            }
           
            // Kills every tween before destroying the object, so none keeps running or calling
            // back afterward.
            PrepareDestroy();
        }
        else
        {
            life.fillAmount = (float)(health / maxHealth);
            lifeText.text = NumberGenerator.ConvertToShortNumber(health);
        }
    }
}
