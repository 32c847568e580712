/*
 * Drives the fishing fight game end to end through scripted commands, then checks both its saved
 * prefs and what is on screen. Each test starts a host with Fresh.Start, writes ObscuredPrefs
 * values and restarts, so the game loads them; this is why prefs are always written before Restart
 * or Play. Host.Run takes commands such as click with an object name, tap with an optional count,
 * and wait with seconds. The waits are long enough for slide, landing and death animations to
 * finish before the asserts. Foe picks the active Enemy after each step.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using Xunit;

public class FightTests
{
    /// <summary>
    /// Two seconds after Play, the ship has slid to x 0 and the start screen has been swapped for
    /// the menu and the fishing line.
    /// </summary>
    [Fact]
    public void PlaySlidesTheShipInAndShowsTheMenu()
    {
        Host host = Fresh.Start();
        host.Run("click Play");
        host.Run("wait 2");
        Assert.Equal(0, Fresh.Find<RectTransform>("Ship").anchoredPosition.x);
        Assert.False(Fresh.Shown("StartScreen"));
        Assert.True(Fresh.Shown("Menu"));
        Assert.True(Fresh.Shown("Line"));
    }

    /// <summary>Restarts with the prefs set, clicks Play and waits until the enemy landed and the line is down.</summary>
    private static Host Play(Host host)
    {
        host = Fresh.Restart(host);
        host.Run("click Play");
        host.Run("wait 4.5");
        return host;
    }

    /// <summary>
    /// Single throws unless exactly one Enemy is active, so every call also asserts that only one
    /// foe is on the ship at that moment.
    /// </summary>
    private static Enemy Foe() => Engine.Components<Enemy>().Single(e => e.gameObject.activeInHierarchy);

    [Fact]
    public void FishingThrowsAnEnemyOnTheShipThatTapsHitOnlyOnceItLanded()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetFloat("GoldCreepSpawnBoost", 0.95f);
        host = Fresh.Restart(host);
        host.Run("click Play");
        host.Run("wait 3.5");
        // At 3.5 seconds the enemy is still in the air, so these three taps must not register it
        // as present. Half a second later it has landed on the Ship at (45, -270) with 30 life.
        host.Run("tap 3");
        Assert.False(GameManager.hasEnemy());
        host.Run("wait 0.5");
        Enemy foe = Foe();
        Assert.Equal("Ship", foe.transform.parent.name);
        Assert.Equal((45f, -270f), (foe.transform.anchoredPosition.x, foe.transform.anchoredPosition.y));
        Assert.Contains(foe.nameText.text, new[] { "Crab", "Squid" });
        Assert.Equal("30", foe.lifeText.text);
        Assert.True(GameManager.hasEnemy());
    }

    [Fact]
    public void TapsHurtShowTheDamageAndAKillPaysCoinsAndBringsTheNextEnemy()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("MainLevel", 5);
        ObscuredPrefs.SetDouble("TapDamage", 40);
        ObscuredPrefs.SetFloat("GoldCreepSpawnBoost", 0.95f);
        // At level 5 a fresh foe has 86 life, so one 40 damage tap leaves 46 and shows a damage
        // text of 40. Two more taps kill it: the kill pays 4 coins, the slot advances to 2 and the
        // next foe starts again at 86.
        host = Play(host);
        host.Run("tap");
        Assert.Equal("46", Foe().lifeText.text);
        Assert.Contains(Engine.Components<DamageText>(), d => d.gameObject.activeInHierarchy && d.GetComponent<TextMeshProUGUI>().text == "40");
        host.Run("tap 2");
        host.Run("wait 3.1");
        Assert.Equal(4, ObscuredPrefs.GetDouble("TotalCoins"), 6);
        Assert.Equal("4", Fresh.Text("Coins"));
        Assert.Equal(2, ObscuredPrefs.GetInt("Minion"));
        Assert.Equal("86", Foe().lifeText.text);
    }

    [Fact]
    public void TheTenthSlotIsTheBossWhoseKillStartsTheNextLevelAndReportsIt()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("Minion", 9);
        ObscuredPrefs.SetDouble("TapDamage", 1000);
        ObscuredPrefs.SetFloat("GoldCreepSpawnBoost", 0.95f);
        ObscuredPrefs.SetFloat("GuardianSpawnBoost", 0.95f);
        // Slot 9 holds an ordinary foe that one 1000 damage tap kills. 1.6 seconds later the
        // Kraken boss appears with 150 life and Retreat shows. Killing it moves to level 2 slot 1,
        // posts 2 to the level leaderboard, and the level 2 foe has 39 life.
        host = Play(host);
        Assert.False(Foe().isBoss);
        Assert.False(Fresh.Shown("Retreat"));
        host.Run("tap");
        host.Run("wait 1.6");
        Assert.Equal(("Kraken", "150"), (Foe().nameText.text, Foe().lifeText.text));
        Assert.True(Fresh.Shown("Retreat"));
        host.Run("tap");
        host.Run("wait 2.1");
        Assert.Equal((2, 1), (ObscuredPrefs.GetInt("MainLevel"), ObscuredPrefs.GetInt("Minion")));
        Assert.Equal(new long[] { 2 }, Social.scores["level"]);
        Assert.Equal("2", Fresh.Text("Level"));
        Assert.Equal("39", Foe().lifeText.text);
    }

    [Fact]
    public void AfterThirtySecondsTheBossEscapesFightBringsItBackAndRetreatGivesItUp()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("Minion", 10);
        ObscuredPrefs.SetFloat("GuardianSpawnBoost", 0.95f);
        host = Play(host);
        // The boss is still present at 29 seconds and gone by 33, replaced by an ordinary foe. The
        // BossEscaped flag is saved and Fight shows in place of Retreat. Fight brings the Kraken
        // back; Retreat gives it up again without clearing the flag.
        host.Run("wait 29");
        Assert.True(Foe().isBoss);
        host.Run("wait 4");
        Assert.False(Foe().isBoss);
        Assert.True(Fresh.Shown("Fight"));
        Assert.False(Fresh.Shown("Retreat"));
        Assert.True(ObscuredPrefs.GetBool("BossEscaped"));
        host.Run("click Fight");
        host.Run("wait 1.6");
        Assert.Equal("Kraken", Foe().nameText.text);
        Assert.True(Fresh.Shown("Retreat"));
        Assert.False(Fresh.Shown("Fight"));
        host.Run("click Retreat");
        host.Run("wait 1.6");
        Assert.False(Foe().isBoss);
        Assert.True(Fresh.Shown("Fight"));
        Assert.True(ObscuredPrefs.GetBool("BossEscaped"));
    }

    /// <summary>
    /// With a boost of 0.95 the escaped boss is followed by a Crab or Squid, whose kill leaves
    /// level 1 slot 10. With 1.96 a Guardian returns, and its kill counts as the boss slot, giving
    /// level 2 slot 1.
    /// </summary>
    [Theory]
    [InlineData(0.95f, "Crab|Squid", 1, 10)]
    [InlineData(1.96f, "Guardian", 2, 1)]
    public void AnEscapedSlotKeepsItsCountButAnEscapedGuardianReturnsAndCountsOnAKill(float guardianBoost, string names, int level, int minion)
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("Minion", 10);
        ObscuredPrefs.SetDouble("TapDamage", 1000);
        ObscuredPrefs.SetFloat("GuardianSpawnBoost", guardianBoost);
        host = Play(host);
        host.Run("wait 33");
        Assert.Contains(Foe().nameText.text, names.Split('|'));
        host.Run("tap");
        // MainLevel is read with a default of 1 because this test never writes it.
        Assert.Equal((level, minion), (ObscuredPrefs.GetInt("MainLevel", 1), ObscuredPrefs.GetInt("Minion")));
    }

    [Theory]
    [InlineData(10, "GuardianSpawnBoost", "Guardian", "TotalGems", "Gems", 1, 1)]
    [InlineData(1, "GoldCreepSpawnBoost", "Gold Skull", "TotalCoins", "Coins", 10, 0)]
    public void AGuardianPaysGemsAndAGoldCreepTenTimesTheGold(int slot, string boost, string name, string total, string text, double paid, float gemAlpha)
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("Minion", slot);
        ObscuredPrefs.SetDouble("TapDamage", 1000);
        ObscuredPrefs.SetFloat(boost, 1.96f);
        host = Play(host);
        Assert.Equal(name, Foe().nameText.text);
        host.Run("tap");
        // Polls every 0.1 seconds, for at most 4 seconds, until the reward lands in the expected
        // total. This way the following 0.6 second wait is measured from the payout rather than
        // from the tap.
        for (int i = 0; i < 40 && ObscuredPrefs.GetDouble(total) == 0; i++)
        {
            host.Run("wait 0.1");
        }
        host.Run("wait 0.6");
        // The gem counter is visible (alpha 1) after a gem payout and stays hidden (alpha 0) after
        // a coin payout.
        Assert.Equal(gemAlpha, Fresh.Find<CanvasGroup>("GemCounter").alpha);
        host.Run("wait 2");
        Assert.Equal(paid, ObscuredPrefs.GetDouble(total), 6);
        Assert.Equal(paid.ToString(), Fresh.Text(text));
        // The other currency must stay at zero, so a Guardian pays no coins and a Gold Skull pays
        // no gems.
        Assert.Equal(0, ObscuredPrefs.GetDouble(total == "TotalGems" ? "TotalCoins" : "TotalGems"));
    }

    [Theory]
    [InlineData(10, "GoldDropBoost", 22)]
    [InlineData(1, "SkullGoldDropBoost", 30)]
    public void ABossAndAGoldCreepPayTheirRelicBoosts(int slot, string boost, double paid)
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("MainLevel", 3);
        ObscuredPrefs.SetInt("Minion", slot);
        ObscuredPrefs.SetDouble("TapDamage", 1000);
        ObscuredPrefs.SetFloat("GuardianSpawnBoost", 0.95f);
        ObscuredPrefs.SetFloat("GoldCreepSpawnBoost", 1.96f);
        // The boss gets a drop boost of 2 and the gold creep 1.5; at level 3 the expected payouts
        // are 22 and 30 coins.
        ObscuredPrefs.SetFloat(boost, slot == 10 ? 2 : 1.5f);
        host = Play(host);
        host.Run("tap");
        host.Run("wait 3.1");
        Assert.Equal(paid, ObscuredPrefs.GetDouble("TotalCoins"), 6);
    }

    [Fact]
    public void CloudsDriftAndWrapTheSharkSwimsBackAndForthWavesAndArrowsBob()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetDouble("TotalCoins", 10);
        host = Fresh.Restart(host);
        host.Run("click Play");
        RectTransform cloud = Fresh.Find<RectTransform>("Cloud"), low = Fresh.Find<RectTransform>("Low Cloud");
        float x = cloud.anchoredPosition.x;
        host.Run("wait 1");
        // Clouds drift left at 30 units per second.
        Assert.Equal(x - 30, cloud.anchoredPosition.x);
        // Pushing both clouds past the left edge triggers the wrap: each reappears at x 999. The
        // low cloud keeps its height of 300, while the high cloud gets a new height between 0 and
        // 495 in steps of 15.
        cloud.anchoredPosition = new Vector2(-999, 450);
        low.anchoredPosition = new Vector2(-999, 300);
        host.Run("wait 0.1");
        Assert.Equal((999f, 999f, 300f), (cloud.anchoredPosition.x, low.anchoredPosition.x, low.anchoredPosition.y));
        Assert.InRange(cloud.anchoredPosition.y, 0, 495);
        Assert.Equal(0, cloud.anchoredPosition.y % 15);

        string[] names = { "Shark", "Wave Left", "Wave Right", "HeroArrow" };
        RectTransform[] decor = names.Select(n => Fresh.Find<RectTransform>(n)).ToArray();
        float[] min = new float[4], max = new float[4];
        bool[] sharkFacing = new bool[2];
        // Samples 900 steps of 0.04 seconds, 36 seconds in all, recording the extremes of each
        // decoration: x for the shark and waves, local y for the arrow. The arrays start at 0, so
        // 0 is always inside each recorded range.
        for (int i = 0; i < 900; i++)
        {
            host.Run("wait 0.04");
            for (int d = 0; d < 4; d++)
            {
                min[d] = System.Math.Min(min[d], d == 3 ? decor[d].localPosition.y : decor[d].anchoredPosition.x);
                max[d] = System.Math.Max(max[d], d == 3 ? decor[d].localPosition.y : decor[d].anchoredPosition.x);
            }
            // Index 1 is set when the shark's x scale is positive and index 0 otherwise, so both
            // being true shows it turned around at least once.
            sharkFacing[decor[0].localScale.x > 0 ? 1 : 0] = true;
        }
        // The shark spans -1000 to 1000, the left wave swings between -50 and 0, the right wave
        // between 0 and 50, and the arrow bobs up to 80.
        Assert.Equal(new float[] { -1000, -50, 0, 0 }, min);
        Assert.Equal(new float[] { 1000, 0, 50, 80 }, max);
        Assert.Equal(new[] { true, true }, sharkFacing);
    }
}
