/*
 * Drives a skill upgrade bought with coins and keyed by saveName in ObscuredPrefs. OnEnable loads
 * the level and boost and prices the next level. Each OnValuesUpdated event reruns only the
 * affordability check, because the price changes only when this skill's level does. Purchase
 * raises the boost by risePerLevel, deducts coins and recomputes.
 */
using UnityEngine;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class SkillUpgrade : MonoBehaviour
{
    
    public string saveName;
    public Button button;
    public float risePerLevel;
    public string description;
    public long baseCosts;
    public TextMeshProUGUI costsText, descriptionText, levelText, damageText;
    public GameObject arrow;
    private int level;
    private float totalMultiplier;
    private double costs;

    private void OnEnable()
    {
        level = ObscuredPrefs.GetInt(saveName+"Level", 0);
        totalMultiplier = ObscuredPrefs.GetFloat(saveName + "Boost", 1);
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
        if(level > 0)
        {
            levelText.text = "Level " + level.ToString();
        }
        else
        {
            levelText.text = string.Empty;
        }
        // Unlike the relic texts, these percentages are not rounded.
        damageText.text = "Next Level +" + (((totalMultiplier - 1) + risePerLevel)*100) + "%";
        descriptionText.text = description+" "+((totalMultiplier - 1)*100).ToString()+"%";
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
            button.interactable = true;
            // The hint arrow depends on the level saved in prefs, not the field, being 0.
            if(ObscuredPrefs.GetInt(saveName + "Level") == 0)
            {
                arrow.SetActive(true);
            }
        }
    }

    public void UpdateStats()
    {
        // Each level multiplies the price by 5e13. With baseCosts 1000, level 0 costs 1000 and
        // level 1 costs 5e16. The result is a double, so it can exceed the range of long.
        double incVar = 5e+13;
        costs = baseCosts * System.Math.Pow(incVar, level);
      
        UpdateStatsText();
    }

    public void Reset()
    {
        ObscuredPrefs.SetInt(saveName+"Level", 0);
        ObscuredPrefs.SetFloat(saveName + "Boost", 1);
        level = 0;
        totalMultiplier = 1;
        UpdateStats();
    }

    public void Purchase()
    {
        double coins = ObscuredPrefs.GetDouble("TotalCoins");
        if (costs <= coins)
        {
            if (ObscuredPrefs.GetInt(saveName + "Level") == 0)
            {
                arrow.SetActive(false);
            }
            MasterAudio.PlaySound("button");
            level++;
            totalMultiplier += risePerLevel;
            ObscuredPrefs.SetInt(saveName + "Level", level);
            ObscuredPrefs.SetFloat(saveName + "Boost", totalMultiplier);
            ObscuredPrefs.SetDouble("TotalCoins", coins - costs);
            UpdateStats();
            // Lets other listeners recheck coins and boosts after the purchase.
            GameManager.UpdateValues();
        }
    }
}
