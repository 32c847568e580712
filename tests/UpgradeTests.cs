/*
 * Checks buying with coins (hero levels, crew members, skills), buying relics with rubies, relic
 * prices, and the withdrawal that resets progress at hero level 300. Coins writes a coin total and
 * calls GameManager.UpdateValues so prices and button states are worked out again straight away.
 * Values set before a restart reach the game when it starts, while values set during play need
 * UpdateValues. Results are read from prefs, Button.interactable, cost and level texts, and active
 * objects counted by name.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests
{
    private static bool Interactable(string name) => Fresh.Find<Button>(name).interactable;
    /// <summary>
    /// Counts only active objects, so spawned copies are found under their "(Clone)" names and
    /// hidden ones are left out.
    /// </summary>
    private static int Count(string name) => Engine.Components<RectTransform>().Count(r => r.gameObject.name == name && r.gameObject.activeInHierarchy);

    private static void Coins(double coins)
    {
        ObscuredPrefs.SetDouble("TotalCoins", coins);
        GameManager.UpdateValues();
    }

    [Fact]
    public void HeroUpgradeRaisesTapDamageForCoins()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetFloat("GoldCreepSpawnBoost", 0.95f);
        host.Run("click Play");
        host.Run("wait 2");
        // With no coins the buy button is disabled and the hint arrow hidden, and 10 coins bring
        // the arrow up.
        Assert.False(Interactable("BuyHero"));
        Assert.False(Fresh.Shown("HeroArrow"));
        Coins(10);
        Assert.True(Fresh.Shown("HeroArrow"));
        Assert.True(host.Click("BuyHero"));
        // The purchase raises the tap damage to 2 and costs 4 coins, leaving 10 - 4 = 6.
        Assert.Equal(2, ObscuredPrefs.GetDouble("TapDamage"));
        Assert.Equal(6, ObscuredPrefs.GetDouble("TotalCoins"));
        Assert.Equal("Level 2", Fresh.Text("HeroLevel"));
        Assert.False(Fresh.Shown("HeroArrow"));
        host.Run("wait 2.2");
        host.Run("tap");
        Assert.Equal("28", Fresh.Text("EnemyHealth"));
    }

    [Fact]
    public void CrewMemberJoinsHitsStopsAndReturnsAfterRestart()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetFloat("GoldCreepSpawnBoost", 0.95f);
        host.Run("click Play");
        host.Run("wait 2");
        Coins(50);
        // The gunner costs the full 50 coins, and one copy of it is spawned.
        Assert.True(host.Click("BuyGunner"));
        Assert.Equal(1, Count("Gunner(Clone)"));
        Assert.Equal(0, ObscuredPrefs.GetDouble("TotalCoins"));
        host.Run("wait 2.6");
        Assert.Equal("5", Fresh.Text("EnemyHealth"));
        // A second later the gunner has killed the enemy: the Minion counter has moved on to 2 and
        // no enemy is present.
        host.Run("wait 1");
        Assert.Equal(2, ObscuredPrefs.GetInt("Minion"));
        Assert.False(GameManager.hasEnemy());
        // While no enemy is present, the gunner is expected to fire no cannonballs.
        while (!GameManager.hasEnemy())
        {
            Assert.Equal(0, Count("Cannonball(Clone)"));
            host.Run("wait 0.1");
        }
        // After the restart the bought gunner is spawned again, and the crew member that was never
        // bought is not.
        host = Fresh.Restart(host);
        Assert.Equal(1, Count("Gunner(Clone)"));
        Assert.Equal(0, Count("Bomber(Clone)"));
    }

    [Fact]
    public void SkillUpgradeLevelsTheSkillAndUnlocksItsButton()
    {
        Host host = Fresh.Start();
        host.Run("click Play");
        host.Run("wait 2");
        CanvasGroup skill = Fresh.Find<CanvasGroup>("ShadowSkill");
        Assert.Equal(0, skill.alpha);
        Assert.False(skill.interactable);
        Coins(500);
        // The level-1 shadow skill costs all 500 coins and sets its boost to 1.5.
        Assert.True(host.Click("BuyShadow"));
        Assert.Equal(1, ObscuredPrefs.GetInt("ShadowLevel"));
        Assert.Equal(1.5f, ObscuredPrefs.GetFloat("ShadowBoost"));
        Assert.Equal(0, ObscuredPrefs.GetDouble("TotalCoins"));
        // Buying the skill shows it and enables it, while other skills that were not bought stay
        // hidden.
        Assert.Equal(1, skill.alpha);
        Assert.True(skill.interactable);
        Assert.Equal(0, Fresh.Find<CanvasGroup>("CrewDPSSkill").alpha);
    }

    [Fact]
    public void RelicsAreBoughtWithRubiesAndRaiseTheOthersPrice()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetDouble("TotalRubys", 3);
        host.Run("click Play");
        host.Run("wait 2");
        Assert.False(Fresh.Shown("CrewDPSRelicImage"));
        // The first relic costs 1 ruby, leaving 2.
        Assert.True(host.Click("BuyCrewDPSRelic"));
        Assert.Equal(2, ObscuredPrefs.GetDouble("TotalRubys"));
        Assert.Equal(1.1f, ObscuredPrefs.GetFloat("CrewDPSRelicBoost"));
        Assert.True(Fresh.Shown("CrewDPSRelicImage"));
        Assert.False(Fresh.Shown("GameSpeedImage"));
        // After one relic is bought the next costs 2, and after two are bought the third costs 4,
        // so every purchase raises the price of the remaining relics.
        Assert.Equal("2", Fresh.Text("GameSpeedCost"));
        Assert.True(host.Click("BuyGameSpeed"));
        Assert.Equal(0, ObscuredPrefs.GetDouble("TotalRubys"));
        Assert.Equal("4", Fresh.Text("GoldDropCost"));
        // With no rubies left the relic costing 4 cannot be bought.
        Assert.False(Interactable("BuyGoldDrop"));
    }

    [Fact]
    public void RelicPriceFollowsItsCurve()
    {
        Host host = Fresh.Start();
        // The base cost and levels are set before play, so every cost text is worked out from them
        // when play starts.
        ObscuredPrefs.SetInt("RelicBaseCosts", 4);
        ObscuredPrefs.SetInt("CrewDPSRelicLevel", 3);
        ObscuredPrefs.SetInt("GameSpeedLevel", 3);
        ObscuredPrefs.SetInt("GoldDropLevel", 3);
        host.Run("click Play");
        host.Run("wait 2");
        Assert.Equal("8", Fresh.Text("CrewDPSRelicCost"));
        Assert.Equal("4", Fresh.Text("GameSpeedCost"));
        Assert.Equal("1", Fresh.Text("GoldDropCost"));
        Assert.Equal("4", Fresh.Text("SkullGoldDropCost"));
    }

    [Fact]
    public void RelicAtMaxLevelLocksAndItsBoostReachesTheGame()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetDouble("TotalRubys", 100);
        ObscuredPrefs.SetInt("GameSpeedLevel", 10);
        ObscuredPrefs.SetFloat("GameSpeedBoost", 2);
        ObscuredPrefs.SetInt("GoldDropLevel", 24);
        ObscuredPrefs.SetFloat("GoldDropBoost", 1.9f);
        ObscuredPrefs.SetInt("Minion", 10);
        ObscuredPrefs.SetDouble("TapDamage", 1000);
        ObscuredPrefs.SetFloat("GuardianSpawnBoost", 0.95f);
        host = Fresh.Restart(host);
        host.Run("click Play");
        host.Run("wait 2");
        // At level 10 this relic is already at its maximum, so it shows Max and is disabled.
        Assert.Equal("Max", Fresh.Text("GameSpeedCost"));
        Assert.False(Interactable("BuyGameSpeed"));
        // One more level costs 1 ruby (100 to 99) and takes the gold drop relic from 24 to its
        // maximum.
        Assert.True(host.Click("BuyGoldDrop"));
        Assert.Equal("Max", Fresh.Text("GoldDropCost"));
        Assert.False(Interactable("BuyGoldDrop"));
        Assert.Equal(99, ObscuredPrefs.GetDouble("TotalRubys"));
        host.Run("wait 1.1");
        Assert.True(GameManager.hasEnemy());
        host.Run("tap");
        host.Run("wait 3.5");
        // The coin total from the kill is checked to three decimal places, so the relic boosts are
        // expected to reach the coins paid.
        Assert.Equal(12, ObscuredPrefs.GetDouble("TotalCoins"), 3);
    }

    [Fact]
    public void WithdrawalAtHeroLevel300TurnsProgressIntoRubies()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("PirateUpgradeLevel", 299);
        ObscuredPrefs.SetInt("MainLevel", 250);
        ObscuredPrefs.SetInt("Minion", 5);
        ObscuredPrefs.SetBool("BossEscaped", true);
        ObscuredPrefs.SetDouble("TotalGems", 3);
        ObscuredPrefs.SetDouble("TotalRubys", 1);
        ObscuredPrefs.SetBool("Gunner", true);
        ObscuredPrefs.SetInt("ShadowLevel", 1);
        ObscuredPrefs.SetInt("CrewDPSRelicLevel", 2);
        host = Fresh.Restart(host);
        host.Run("click Play");
        host.Run("wait 2");
        Coins(500);
        // At hero level 299 withdrawing is disabled, and level 300 enables it.
        Assert.False(Interactable("Withdraw"));
        ObscuredPrefs.SetInt("PirateUpgradeLevel", 300);
        GameManager.UpdateValues();
        // The description is expected to offer 5 rubies, which the withdrawal adds to the 1
        // already held, giving 6.
        Assert.Contains(">5<", Fresh.Text("WithdrawDescription"));
        Assert.True(host.Click("Withdraw"));
        host.Run("wait 0.1");
        Assert.Equal(6, ObscuredPrefs.GetDouble("TotalRubys"));
        Assert.Equal(0, ObscuredPrefs.GetDouble("TotalCoins"));
        Assert.Equal(0, ObscuredPrefs.GetDouble("TotalGems"));
        // The withdrawal resets the level, crew, skills and coins, but keeps the relic levels and
        // returns to the start screen at level 1.
        Assert.Equal(1, ObscuredPrefs.GetInt("MainLevel"));
        Assert.Equal(1, ObscuredPrefs.GetInt("Minion"));
        Assert.False(ObscuredPrefs.GetBool("BossEscaped"));
        Assert.Equal(1, ObscuredPrefs.GetInt("PirateUpgradeLevel"));
        Assert.False(ObscuredPrefs.GetBool("Gunner"));
        Assert.Equal(0, ObscuredPrefs.GetInt("ShadowLevel"));
        Assert.Equal(2, ObscuredPrefs.GetInt("CrewDPSRelicLevel"));
        Assert.True(Fresh.Shown("Play"));
        Assert.False(Fresh.Shown("Menu"));
        Assert.Equal(0, Count("Gunner(Clone)"));
        Assert.Equal("1", Fresh.Text("Level"));
    }
}
