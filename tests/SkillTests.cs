/*
 * Tests the skills: the panel boosts, the shadow clone and coin skills, and how time away by a
 * quit or a pause shortens their cooldowns. Fight fixes the tap damage and stops gold creeps so
 * coin totals are predictable, then starts play. Tests write skill levels, boosts and cooldowns to
 * ObscuredPrefs before Fight or before a restart. Results are read from the prefs, from active
 * ShadowClone components and from the countdown texts, which read m:ss and become empty when a
 * cooldown has ended.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillTests
{
    private static int Clones()
    {
        // Only clones whose object is active are counted, so a clone that was hidden when its run
        // ended no longer counts.
        return Engine.Components<ShadowClone>().Count(c => c.gameObject.activeInHierarchy);
    }

    /// <summary>No gold creeps; crab and squid pay 1 coin at level 1.</summary>
    private static Host Fight(Host host, double tapDamage)
    {
        ObscuredPrefs.SetFloat("GoldCreepSpawnBoost", 0.95f);
        ObscuredPrefs.SetDouble("TapDamage", tapDamage);
        // UpdateValues makes the game take up the values written just above before play starts.
        GameManager.UpdateValues();
        host.Run("click Play");
        host.Run("wait 5");
        return host;
    }

    [Fact]
    public void PanelBoostsHoldForTheirDurationThenCoolDown()
    {
        Host host = Fight(Fresh.Start(), 1000);
        string[] boosts = { "CrewDamage", "CrewSpeed", "TapDamage", "CoinBoost" };
        string[] keys = { "CrewDPSMultiplier", "CrewIASMultiplier", "TapDamageMultiplier", "CoinMultiplier" };
        foreach (string boost in boosts)
        {
            host.Run("click " + boost);
        }
        Assert.All(keys, k => Assert.Equal(2f, ObscuredPrefs.GetFloat(k)));
        // At 1000 damage a single tap kills the enemy. Its 1 coin, doubled by the coin boost,
        // makes 2.
        host.Run("tap");
        host.Run("wait 3");
        Assert.Equal(2, ObscuredPrefs.GetDouble("TotalCoins"));

        host.Run("click Shadow");
        Assert.Equal(1, Clones());
        // While the shadow is running its button cannot be clicked again.
        Assert.False(host.Click("Shadow"));
        host.Run("wait 31");
        Assert.Equal(0, Clones());
        Assert.All(keys, k => Assert.Equal(1f, ObscuredPrefs.GetFloat(k)));
        Assert.Equal(new[] { "9:28", "9:55", "29:55", "19:55", "19:55" },
            new[] { "Shadow", "CrewDamage", "CrewSpeed", "TapDamage", "CoinBoost" }.Select(b => Fresh.Text(b + "Time")));
        // With most of the cooldown still to run, the cooldown image is expected to be nearly
        // full.
        Assert.InRange(Fresh.Find<Image>("CrewDamageCD").fillAmount, 0.99f, 0.995f);
        Assert.All(boosts, b => Assert.False(host.Click(b)));
        // The shadow text read 9:28, that is 568 seconds, so 570 more seconds are enough to clear
        // it and free the button.
        host.Run("wait 570");
        Assert.Equal("", Fresh.Text("ShadowTime"));
        Assert.True(host.Click("Shadow"));
    }

    [Fact]
    public void ShadowCloneHitsThirtyTimesASecondForItsDuration()
    {
        Host host = Fresh.Start();
        // Before a level and skill level are set, the skill is hidden and cannot be clicked.
        Assert.Equal(0, Fresh.Find<CanvasGroup>("ShadowSkill").alpha);
        Assert.False(host.Click("ShadowSkill"));
        ObscuredPrefs.SetInt("MainLevel", 10);
        ObscuredPrefs.SetInt("ShadowLevel", 1);
        ObscuredPrefs.SetFloat("ShadowBoost", 2);
        ObscuredPrefs.SetFloat("TapDamageBoost", 3);
        ObscuredPrefs.SetFloat("ShadowCD", 90);
        host = Fight(Fresh.Restart(host), 1);
        Assert.Equal(1, Fresh.Find<CanvasGroup>("ShadowSkill").alpha);
        Assert.Equal("318", Fresh.Text("EnemyHealth"));

        host.Run("click ShadowSkill");
        host.Run("wait 1");
        Assert.Equal(1, Clones());
        Assert.Equal("" + (318 - 32 * 4), Fresh.Text("EnemyHealth"));
        host.Run("wait 29");
        Assert.Equal(0, Clones());
        Assert.Equal("0:59", Fresh.Text("ShadowSkillTime"));
        Assert.False(host.Click("ShadowSkill"));
        // The text read 0:59, so 60 more seconds end the cooldown.
        host.Run("wait 60");
        Assert.Equal("", Fresh.Text("ShadowSkillTime"));
        Assert.True(host.Click("ShadowSkill"));
    }

    [Fact]
    public void CoinSkillPaysItsBoostForItsDurationThenCoolsDown()
    {
        Host host = Fresh.Start();
        Assert.Equal(0, Fresh.Find<CanvasGroup>("CoinSkill").alpha);
        ObscuredPrefs.SetInt("CoinLevel", 1);
        ObscuredPrefs.SetFloat("CoinBoost", 3);
        ObscuredPrefs.SetFloat("CoinCD", 90);
        host = Fight(host, 1000);
        Assert.Equal(1, Fresh.Find<CanvasGroup>("CoinSkill").alpha);

        host.Run("click CoinSkill");
        host.Run("tap");
        host.Run("wait 3");
        // The tap kills the enemy, and its 1 coin is multiplied by the coin boost of 3.
        Assert.Equal(3, ObscuredPrefs.GetDouble("TotalCoins"));
        host.Run("wait 27");
        Assert.Equal(1f, ObscuredPrefs.GetFloat("CoinMultiplier"));
        host.Run("tap");
        host.Run("wait 3");
        // Thirty seconds after the click the multiplier is back to 1, so the next kill adds only 1
        // coin: 3 + 1 = 4.
        Assert.Equal(4, ObscuredPrefs.GetDouble("TotalCoins"));
        Assert.Equal("0:56", Fresh.Text("CoinSkillTime"));
        Assert.False(host.Click("CoinSkill"));
        // The text read 0:56, so 57 seconds end the cooldown.
        host.Run("wait 57");
        Assert.Equal("", Fresh.Text("CoinSkillTime"));
        Assert.True(host.Click("CoinSkill"));
    }

    /// <summary>
    /// When the panel's tap boost ends, taps hit as before; the duration relic lengthens the skill
    /// bar's by half, and its end restores the tap damage too.
    /// </summary>
    [Fact]
    public void TapBoostsEndAsTheDurationRelicSaysAndTheirEndRestoresTheTapDamage()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("TapDamageLevel", 1);
        ObscuredPrefs.SetFloat("TapDamageBoost", 2);
        ObscuredPrefs.SetFloat("SkillDurationRelicBoost", 1.5f);
        host = Fight(host, 1);
        host.Run("click TapDamage");
        host.Run("wait 31");
        host.Run("tap");
        Assert.Equal("28", Fresh.Text("EnemyHealth"));
        host.Run("click TapDamageSkill");
        // Forty-four seconds after the click the skill is expected to still hold, and two seconds
        // later it has ended, so with the relic's 1.5 the skill's run ends between 44 and 46
        // seconds.
        host.Run("wait 44");
        host.Run("tap");
        Assert.Equal("24", Fresh.Text("EnemyHealth"));
        host.Run("wait 2");
        host.Run("tap");
        Assert.Equal("22", Fresh.Text("EnemyHealth"));
    }

    /// <summary>
    /// A 90 s cooldown, 31 s run, then away twice, by a restart and by a pause, and again for the
    /// next use: 2 x 15 s away (SysTime keeps whole seconds: 15-16 s) leave 27-29 s; 2 x 1000 s end it.
    /// </summary>
    [Theory]
    [InlineData("ShadowSkill", "ShadowSkillTime", false, 15)]
    [InlineData("ShadowSkill", "ShadowSkillTime", true, 15)]
    [InlineData("ShadowSkill", "ShadowSkillTime", false, 1000)]
    [InlineData("CrewDPSSkill", "CrewDPSSkillTime", false, 15)]
    [InlineData("CrewDPSSkill", "CrewDPSSkillTime", true, 15)]
    [InlineData("CrewDPSSkill", "CrewDPSSkillTime", false, 1000)]
    [InlineData("CrewDPSSkill", "CrewDPSSkillTime", true, 1000)]
    [InlineData("Shadow", "ShadowTime", false, 15)]
    [InlineData("Shadow", "ShadowTime", true, 15)]
    [InlineData("Shadow", "ShadowTime", false, 1000)]
    [InlineData("Shadow", "ShadowTime", true, 1000)]
    public void TimeAwayShortensOrEndsARunningCooldown(string button, string text, bool restartFirst, int away)
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("ShadowLevel", 1);
        ObscuredPrefs.SetInt("CrewDPSLevel", 1);
        ObscuredPrefs.SetFloat("ShadowCD", 90);
        ObscuredPrefs.SetFloat("CrewDPSCD", 90);
        GameManager.UpdateValues();
        host.Run("click " + button);
        for (int round = 0; round < 2; round++)
        {
            // Thirty-one seconds cover the skill's run, so only the cooldown is left when the time
            // away begins.
            host.Run("wait 31");
            foreach (bool restart in new[] { restartFirst, !restartFirst })
            {
                host.Run(restart ? "quit" : "pause");
                // The time is written after the quit or pause has saved it, so the next start or
                // resume counts these seconds as time away.
                ObscuredPrefs.SetString("SysTime", "" + DateTime.Now.AddSeconds(-away));
                // Start is called rather than Restart, because the quit has already run.
                host = restart ? Fresh.Start(true) : host;
                host.Run(restart ? "" : "resume");
                // With 1000 seconds away the cooldown must already be over after each step, while
                // with 15 seconds nothing is checked until both steps have run.
                Assert.True(away < 90 || Fresh.Text(text) == "");
            }
            if (away < 90)
            {
                Assert.Matches("^0:2[6-8]$", Fresh.Text(text));
                Assert.False(host.Click(button));
                // At most 29 seconds remain, so this wait always ends the cooldown.
                host.Run("wait 29");
            }
            Assert.Equal("", Fresh.Text(text));
            // This click starts the next use, so the second round repeats the steps against a
            // fresh cooldown.
            Assert.True(host.Click(button));
        }
    }
}
