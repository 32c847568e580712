/*
 * Drives one pirate's upgrade button. It derives a base value from pirateNumber, prices each level
 * from it, keeps the level and accumulated DPS in ObscuredPrefs under the pirate's name, and
 * re-checks affordability whenever OnValuesUpdated is raised. A purchase deducts coins, spawns the
 * pirate on its first level and raises the update event.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CrewUpgrade : MonoBehaviour
{

    public GameManager manager;
    public string pirateName;
    public int pirateNumber;
    public Button purchaseButton;
    public TextMeshProUGUI costsText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI damageText;
    public GameObject arrow;
	
	private int level;
	
	private double costs;
	private double damage;
	private double totalDamage;

    private double startValue;

    private double calcVar = 1.07;
    private double calcbaseVar = 1.20;

    void OnEnable()
    {
        level = ObscuredPrefs.GetInt(pirateName + "Level",0);
        totalDamage = ObscuredPrefs.GetDouble(pirateName + "Damage");

        // Base value grows steeply with pirateNumber: pirate 1 gives calc 4 and startValue 50,
        // pirate 2 gives calc 4.8 and startValue 240.
        double calc = 4.0f * System.Math.Pow(calcbaseVar, pirateNumber-1);
        
        startValue = 50 * System.Math.Pow(calc,(pirateNumber-1));

        UpdateStats();
        checkPurchasable();
        GameManager.OnValuesUpdated += checkPurchasable;
    }

    void OnDisable()
    {
        GameManager.OnValuesUpdated -= checkPurchasable;
    }

    void checkPurchasable()
	{

		double tcoins = ObscuredPrefs.GetDouble("TotalCoins");
		if (costs <= tcoins)
		{
			purchaseButton.interactable = true;
            if(level == 0){
                arrow.SetActive(true);
            }
		}
		else
		{
			purchaseButton.interactable = false;
		}
	}
	
	void UpdateStatsText()
	{
		costsText.text = NumberGenerator.ConvertToShortNumber(costs);
		if (level > 0)
		{
			levelText.text = "Level "+level;
		}
		else
		{
			levelText.text = string.Empty;
		}
		// The relic boost scales only the shown figures; the stored damage stays unboosted.
		damageText.text = "Next Level +" + NumberGenerator.ConvertToShortNumber(damage * ObscuredPrefs.GetFloat("CrewDPSRelicBoost",1))+ " DPS";
	
		descriptionText.text = "Deals " + NumberGenerator.ConvertToShortNumber(totalDamage * ObscuredPrefs.GetFloat("CrewDPSRelicBoost",1)) + " DPS";
	}
	
	public void UpdateStats()
	{
		// Price rises 7% per level with round-to-even: for startValue 50, level 0 costs 50, level
		// 1 round(53.5) = 54, level 2 round(57.245) = 57. The DPS gained per level is fixed at
		// half the base value, at least 1.
		costs =	 System.Math.Round(startValue * System.Math.Pow(calcVar,level));
		damage = System.Math.Round(startValue / 2.0f);
        if(damage < 1){
            damage = 1.0f;
        }
		UpdateStatsText();
	}
	
	public void Reset()
	{
		ObscuredPrefs.SetInt(pirateName + "Level", 0);
        ObscuredPrefs.SetDouble(pirateName + "Damage", 1);
		ObscuredPrefs.SetBool(pirateName, false);
		level = 1;
		totalDamage = 1;
	}
	
	public void Purchase()
	{
		double tcoins = ObscuredPrefs.GetDouble("TotalCoins");
		if (costs <= tcoins)
		{
			// The first purchase hires the pirate and hides the hint arrow.
			if (level == 0)
			{
                manager.SpawnCrewMember(pirateNumber);
			}
            if(level == 0)
            {
                arrow.SetActive(false);
            }
			level++;
			totalDamage += damage;
			ObscuredPrefs.SetInt(pirateName + "Level", level);
            ObscuredPrefs.SetDouble(pirateName + "Damage", totalDamage );
			// Deducts from the coin count read at the start of this call.
			ObscuredPrefs.SetDouble("TotalCoins", tcoins - costs);
            ObscuredPrefs.SetBool(pirateName, true);

            UpdateStats();
			// Raising the event re-runs checkPurchasable on every enabled upgrade and refreshes
			// the coin counter.
			GameManager.UpdateValues();
		}
	}
}
