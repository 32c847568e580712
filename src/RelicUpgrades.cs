/*
 * Drives one relic upgrade paid in rubies and keyed by saveName in ObscuredPrefs. OnEnable loads
 * the level and boost multiplier. UpdateStats prices the next level and refreshes the texts and
 * button, and it also runs on every OnValuesUpdated event. Purchase raises the multiplier by
 * risePerLevel. A relic's first purchase doubles the shared unlock price that every relic still at
 * level 0 pays.
 */
using UnityEngine;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class RelicUpgrades : MonoBehaviour
{
    public string saveName;
    public Button button;
    public float risePerLevel;
    public string description;
    public TextMeshProUGUI costsText, descriptionText, levelText, damageText;
    public int maxLevel;
    /// <summary>
    /// 0: the price doubles per level. 1: the price grows linearly. Any other value: a flat price.
    /// </summary>
    public int riseBehaviour;
    private int level;
    /// <summary>
    /// Equals 1 plus risePerLevel for each level bought. The texts show the part above 1 as a
    /// percentage.
    /// </summary>
    private float totalMultiplier;
    private double costs;

    private void OnEnable()
    {
        level = ObscuredPrefs.GetInt(saveName + "Level", 0);
        totalMultiplier = ObscuredPrefs.GetFloat(saveName + "Boost", 1);
        UpdateStats();
        GameManager.OnValuesUpdated += UpdateStats;
    }

    private void OnDisable()
    {
        GameManager.OnValuesUpdated -= UpdateStats;
    }

    void UpdateStatsText()
    {
        costsText.text =NumberGenerator.ConvertToShortNumber(costs);
        if (level > 0)
        {
            levelText.text = "Level " + level.ToString();
        }
        else
        {
            levelText.text = string.Empty;
        }
        if (level < maxLevel)
        {
            // Rounded to a whole percent. Example: with risePerLevel 0.1 at level 2, this shows
            // 30% and the description shows 20%.
            damageText.text = "Next Level: " +Mathf.RoundToInt(((totalMultiplier - 1) + risePerLevel) * 100) + "%";
            
        }
        else
        {
            damageText.text = string.Empty;
        }
        descriptionText.text = description + " " + Mathf.RoundToInt((totalMultiplier - 1) * 100).ToString() + "%";
        onMoneyUpdate();
    }

    void onMoneyUpdate()
    {
        double coins = ObscuredPrefs.GetDouble("TotalRubys");
        if (costs > coins)
        {
            button.interactable = false;
        }
        else
        {
            button.interactable = true;
        }
    }

    public void UpdateStats()
    {
        double incVar = 2;
        int baseC;
        // The shared RelicBaseCosts pref prices only the unlock. Once a relic is owned, its price
        // starts from 1.
        if (level == 0)
        {
            baseC = ObscuredPrefs.GetInt("RelicBaseCosts", 1);
        }
        else
        {
            baseC = 1;
        }
        if (riseBehaviour == 0)
        {
            // Example at level 3: behaviour 0 costs 2^3 = 8, behaviour 1 costs 3 + 1 = 4, and any
            // other behaviour costs 1.
            costs = baseC * System.Math.Pow(incVar, level);
        }
        else if(riseBehaviour == 1)
        {
            costs = baseC * (level +1);
        }
        else
        {
            costs = baseC * 1;
        }
        UpdateStatsText();
        // Runs after UpdateStatsText, so the max state overrides the affordability check that has
        // just set the button.
        if(level >= maxLevel)
        {
            button.interactable = false;
            costsText.text = "Max";
        }
    }

    public void Reset()
    {
        
        // Every relic's Reset writes the shared unlock price back to 1.
        ObscuredPrefs.SetInt("RelicBaseCosts", 1);
        ObscuredPrefs.SetInt(saveName + "Level", 0);
        ObscuredPrefs.SetFloat(saveName + "Boost", 1);
        level = 0;
        totalMultiplier = 1;
        UpdateStats();
    }

    public void Purchase()
    {
        double coins = ObscuredPrefs.GetDouble("TotalRubys");
        if (costs <= coins && level < maxLevel)
        {
            MasterAudio.PlaySound("button");
            level++;
            totalMultiplier += risePerLevel;
            if (level == 1)
            {
                // Example: starting from 1, the first relic unlocked costs 1, the next costs 2,
                // then 4.
                ObscuredPrefs.SetInt("RelicBaseCosts", ObscuredPrefs.GetInt("RelicBaseCosts", 1) * 2);
            }
            ObscuredPrefs.SetInt(saveName + "Level", level);
            ObscuredPrefs.SetFloat(saveName + "Boost", totalMultiplier);
            ObscuredPrefs.SetDouble("TotalRubys", coins - costs);
            UpdateStats();
            GameManager.UpdateValues();
        }
    }
}
