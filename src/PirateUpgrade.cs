/*
 * Drives the tap-damage upgrade, which is bought with coins and saved in ObscuredPrefs. OnEnable
 * loads the saved level and total damage. UpdateStats derives the next cost and damage gain and
 * refreshes the texts. onMoneyUpdate, which also runs on each OnValuesUpdated event, enables the
 * button only when coins cover the cost. Purchase adds the gain, saves, deducts coins and
 * recomputes.
 */
using UnityEngine;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class PirateUpgrade : MonoBehaviour
{
    public Button button;
    public TextMeshProUGUI costsText, descriptionText, levelText, damageText;
    public GameObject arrow;
    private int level;
    /// <summary>
    /// Growth bases: damage uses calcVar to calcVar4 depending on the level tier, and cost uses
    /// costVar.
    /// </summary>
    private double costs, damage, totalDamage, calcVar = 1.076, calcVar2 = 1.09, calcVar3 = 1.1, calcVar4 = 1.128, costVar = 1.136;

    private void OnEnable()
    {
        level = ObscuredPrefs.GetInt("PirateUpgradeLevel", 1);
        totalDamage = ObscuredPrefs.GetDouble("TapDamage", 1);
        UpdateStats();
        GameManager.OnValuesUpdated += onMoneyUpdate;
    }

    private void OnDisable()
    {
        GameManager.OnValuesUpdated -= onMoneyUpdate;
    }

    void UpdateStatsText()
    {
        costsText.text = NumberGenerator.ConvertToShortNumber(costs);
        // Both texts multiply by the TapDamageBoost pref (default 1) for display only; the stored
        // values stay unboosted.
        descriptionText.text = "The Heros Damage on Tap is increased by " + NumberGenerator.ConvertToShortNumber(totalDamage * ObscuredPrefs.GetFloat("TapDamageBoost", 1));
        levelText.text = "Level " + level.ToString();
        damageText.text = "Next Level +" + NumberGenerator.ConvertToShortNumber(damage * ObscuredPrefs.GetFloat("TapDamageBoost", 1)) + " Tap Damage";
        onMoneyUpdate();
    }

    void onMoneyUpdate()
    {
        double coins = ObscuredPrefs.GetDouble("TotalCoins");
        if (costs > coins)
        {
            button.interactable = false;
        }
        else
        {
            // The hint arrow appears only at level 1, once the first upgrade is affordable.
            if (level == 1)
            {
                arrow.SetActive(true);
            }
            button.interactable = true;
        }
    }

    public void UpdateStats()
    {
        // Example: level 1 costs 2 + 1 + round(1.136) = 4, and level 10 costs 20 + 1 + round(3.58)
        // = 25.
        costs = (level * 2) + 1 + System.Math.Round(System.Math.Pow(costVar, level));
        
        // The base switches at levels 50, 150 and 200, so the gain jumps at each boundary. Level
        // 49 gives round(1.076^49) = 36, and level 50 gives round(1.09^50) = 74.
        if (level < 50)
        {
            damage = System.Math.Round(System.Math.Pow(calcVar, level));
        }else if (level < 150)
        {
            damage = System.Math.Round(System.Math.Pow(calcVar2, level));
        }else if(level < 200)
        {
            damage = System.Math.Round(System.Math.Pow(calcVar3, level));
        }
        else
        {
            damage = System.Math.Round(System.Math.Pow(calcVar4, level));
        }
        // Makes every level add at least 1 damage.
        if(damage < 1)
        {
            damage = 1;
        }
        UpdateStatsText();
    }

    /// <summary>
    /// This is called by name through BroadcastMessage during prestige. It writes prefs, the level
    /// and the damage, then refreshes cost and text.
    /// </summary>
    public void Reset()
    {
        ObscuredPrefs.SetInt("PirateUpgradeLevel", 1);
        ObscuredPrefs.SetDouble("TapDamage", 1);
        level = 1;
        totalDamage = 1;
        UpdateStats();
    }

    public void Purchase()
    {
        double coins = ObscuredPrefs.GetDouble("TotalCoins");
        if (costs <= coins)
        {
            if (level == 1)
            {
                arrow.SetActive(false);
            }
            MasterAudio.PlaySound("button");
            level++;
            // Adds the gain that was shown for the level just bought, before UpdateStats computes
            // the gain for the next level.
            totalDamage += damage;
            ObscuredPrefs.SetInt("PirateUpgradeLevel", level);
            ObscuredPrefs.SetDouble("TapDamage", totalDamage);
            ObscuredPrefs.SetDouble("TotalCoins", coins - costs);
            UpdateStats();
            // Notifies other listeners that coins and damage changed.
            GameManager.UpdateValues();
        }
    }
}
