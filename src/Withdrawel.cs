using UnityEngine;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;

public class Withdrawel : MonoBehaviour
{
    public Button button;
    public TextMeshProUGUI descriptionText;
    public Transform popup;
    private int level;
    private float totalMultiplier;
    private double costs;

    private void OnEnable()
    {
        UpdateStats();
        GameManager.OnValuesUpdated += UpdateStats;
    }

    private void OnDisable()
    {
        GameManager.OnValuesUpdated -= UpdateStats;
    }

    void UpdateStatsText()
    {
        // One ruby is earned per full 100 main levels. For example, MainLevel 250 gives 2, and
        // adding TotalGems gives the shown total.
        double level = Mathf.FloorToInt(ObscuredPrefs.GetInt("MainLevel", 1) / 100f);
        double gems = ObscuredPrefs.GetDouble("TotalGems", 0);
        double cur = level + gems;
        descriptionText.text = "reset the game and convert level and corals to Rubies ( <color=red>" + cur +"</color> ). Requiers Hero Damage level 300";
        onMoneyUpdate();
    }

    void onMoneyUpdate()
    {
        int level = ObscuredPrefs.GetInt("PirateUpgradeLevel");
        if (level < 300)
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
        UpdateStatsText();
    }

    /// <summary>
    /// Reset is broadcast to the popup before the rubies are computed. The ruby formula reads only
    /// MainLevel and TotalGems, which the upgrade Resets do not touch; both start over after it.
    /// </summary>
    public void Purchase()
    {
        int level = ObscuredPrefs.GetInt("PirateUpgradeLevel");
        if (level >= 300)
        {
            MasterAudio.PlaySound("button");
            popup.BroadcastMessage("Reset");
            double baseR = Mathf.FloorToInt(ObscuredPrefs.GetInt("MainLevel", 1) / 100f);
            double gems = ObscuredPrefs.GetDouble("TotalGems", 0);
            double curR = ObscuredPrefs.GetDouble("TotalRubys", 0);
            // Rubies accumulate across resets, and the coin, coral, level, boss and minion state starts
            // over. Reloading the scene makes every component re-read prefs.
            ObscuredPrefs.SetDouble("TotalRubys", curR + baseR + gems);
            ObscuredPrefs.SetDouble("TotalCoins", 0);
            ObscuredPrefs.SetDouble("TotalGems", 0);
            ObscuredPrefs.SetInt("MainLevel", 1);
            ObscuredPrefs.SetBool("BossEscaped", false);
            ObscuredPrefs.SetInt("Minion", 1);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
