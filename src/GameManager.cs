/*
 * Holds progress as statics: the current level and a minion index from 1 to 10, where 10 is a
 * boss, both stored in ObscuredPrefs. getEnemy picks and instantiates the next enemy; FisherGuy's
 * OnEnemyAttackable then marks it ready, and after that damageEnemy forwards hits to it. When it
 * dies, OnEnemyGone advances the counters and raises OnEnemyDied. A boss escape or retreat sets
 * BossEscaped, which freezes the index at 10 and serves ordinary enemies until FightBoss.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
   [Header("Important")]
    public FisherGuy fisher;
    public TextMeshProUGUI levelText;
    public MoneyBird bird;
    public GameObject[] crew;
    public GameObject[] enemys;
    public GameObject[] bosses;
    public GameObject goldCreep;
    public GameObject guardian;
	public GameObject fightButtonn;
    public GameObject retreatButton;

    private int lastEnemy;
    private bool lastBossWasGuardian;
    /// <summary>
    /// Static so that the static damageEnemy and OnEnemyGone can reach the current enemy without an
    /// instance.
    /// </summary>
    private static GameObject enemy = null;
    private static bool isEnemyReady;
    private bool isInited;
    private static int level;
    private static int minion;
    public delegate void EnemyDied();
    public static event EnemyDied OnEnemyDied;
    public delegate void ValuesUpdated();
    public static event ValuesUpdated OnValuesUpdated; 

    void Start()
    {
        level = ObscuredPrefs.GetInt("MainLevel", 1);
        minion = ObscuredPrefs.GetInt("Minion", 1);
        
        levelText.text = level.ToString();
        
        FisherGuy.OnEnemyAttackable += OnEnemyReady;
        
        CheckAndSpawnAllCrewMembers();
    }

    private void OnDisable()
    {
        FisherGuy.OnEnemyAttackable -= OnEnemyReady;
    }

    public static int getCurrentLevel()
    {
        return level;
    }

    public static void UpdateValues(){
        // Needed because raising an event with no subscribers throws.
        if(OnValuesUpdated != null){
            OnValuesUpdated();
        }
    }

    public void init()
    {
        isInited = true;
        fisher.init();
        bird.init();
    }

    public void setBossEscaped(){
        isEnemyReady = false;
        ObscuredPrefs.SetBool("BossEscaped",true);
        
        if (OnEnemyDied != null)
        {
            OnEnemyDied();
        }
    }

    void CheckAndSpawnAllCrewMembers()
    {
        for (int i = 0; i < crew.Length; i++)
        {
            if (ObscuredPrefs.GetBool(crew[i].GetComponent<CrewMember>().pirateName))
            {
                // SpawnCrewMember takes a 1-based number, hence i + 1.
                SpawnCrewMember(i+1);
            }
        }
    }

    public void SpawnCrewMember(int num)
    {
        RectTransform crewObj = Instantiate(crew[num-1]).GetComponent<RectTransform>();
        crewObj.SetParent(transform, false);
        // A member added mid-fight starts attacking at once instead of waiting for the next ready
        // event.
        if(isEnemyReady){
            crewObj.GetComponent<CrewMember>().OnAttack();
        }
    }

    
    public void FightBoss()
    {
        MasterAudio.PlaySound("button");
        if (enemy != null && enemy.GetComponent<Enemy>() != null)
        {
            
            enemy.GetComponent<Enemy>().PrepareDestroy();
        }
        // Clearing the flag makes the next getEnemy roll a boss again; the current ordinary enemy
        // is discarded without reward.
        ObscuredPrefs.SetBool("BossEscaped",false);
        fightButtonn.SetActive(false);
        isEnemyReady = false;
        if (OnEnemyDied != null)
        {
            OnEnemyDied();
        }
        fisher.GetEnemyForced();
    }

    public void RetreatBoss()
    {
        MasterAudio.PlaySound("button");
        enemy.GetComponent<Enemy>().PrepareDestroy();
        ObscuredPrefs.SetBool("BossEscaped",true);
        retreatButton.SetActive(false);
        isEnemyReady = false;
        if (OnEnemyDied != null)
        {
            OnEnemyDied();
        }
        fisher.GetEnemyForced();
    }


    public GameObject getEnemy(){
        levelText.text = level.ToString();
        retreatButton.SetActive(false);
        fightButtonn.SetActive(false);
        if (minion == 10)
        {
            // After an escape, slot 10 serves the guardian again if it was the one that escaped,
            // otherwise a random ordinary enemy.
            if(ObscuredPrefs.GetBool("BossEscaped"))
            {
                if(lastBossWasGuardian){
                    enemy = Instantiate(guardian);
                }
                else
                {
                    lastEnemy = Random.Range(0, enemys.Length);
                    enemy = Instantiate(enemys[lastEnemy]);
                }
                return enemy;
            }
            // Random.value lies in [0, 1]; with boost 1 the threshold is 0.95, about a 5% guardian
            // chance, and boost 1.1 lowers it to 0.85, about 15%.
            if(Random.value > 0.95d - (ObscuredPrefs.GetFloat("GuardianSpawnBoost",1) - 1) ){
                lastBossWasGuardian = true;
                enemy = Instantiate(guardian);
            }
            else
            {
                lastBossWasGuardian = false;
                lastEnemy = Random.Range(0, bosses.Length);
                enemy = Instantiate(bosses[lastEnemy]);
            }
        }
        else
        {
            if(Random.value > 0.95d - (ObscuredPrefs.GetFloat("GoldCreepSpawnBoost",1) - 1)){
                enemy = Instantiate(goldCreep);
            }
            else
            {
                lastEnemy = Random.Range(0, enemys.Length);
                enemy = Instantiate(enemys[lastEnemy]);
            }
        }
        return enemy;
    }

    public static void damageEnemy(double val){
        
        if (isEnemyReady)
        {
            // Hits that come before the ready event, or after the enemy is gone, are dropped.
            enemy.GetComponent<Enemy>().GetDamage(val, OnEnemyGone);
        }

    }

    private void OnEnemyReady()
    {
        // On a boss slot, the fight button offers a rematch after an escape; otherwise retreat is
        // offered.
        if (minion == 10)
        {
            if(ObscuredPrefs.GetBool("BossEscaped"))
            {
                retreatButton.SetActive(false);
				fightButtonn.SetActive(true);
            }
            else
            {
				retreatButton.SetActive(true);
				fightButtonn.SetActive(false);
            }

        }
        else
        {
            retreatButton.SetActive(false);
            fightButtonn.SetActive(false);
        }

        isEnemyReady = true;
    }

    public static bool hasEnemy()
    {
        return isEnemyReady;
    }

    public bool hasInited()
    {
        return isInited;
    }

    public static bool isEnemyBoss()
    {
        // Also true on the tenth slot while the boss has escaped.
        return (minion == 10);
    }

    static void OnEnemyGone()
    {
        isEnemyReady = false;

        // While a boss has escaped the index stays put; otherwise ten kills wrap it to 1 and raise
        // the level, e.g. minion 10 to 11 to 1 with level 4 to 5, and the score is submitted.
        if(!ObscuredPrefs.GetBool("BossEscaped"))
        {
            minion++;

            if (minion == 11)
            {
                minion = 1;
                level++;
                ObscuredPrefs.SetInt("MainLevel", level);
                GameObject.FindWithTag("MainCamera").GetComponent<LeaderBoards>().submitScore();
            }
            ObscuredPrefs.SetInt("Minion", minion);
        }
        
        
        if (OnEnemyDied != null)
        {
            OnEnemyDied();
        }
    }
}
