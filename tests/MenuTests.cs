/*
 * Drives the game's menu features through fresh runs: the money bird that flies by during play or
 * after time away, music muting that survives restarts, the leaderboard and link buttons, ads and
 * both billing flows. Most tests write ObscuredPrefs after a first Fresh.Start and then restart
 * with prefs kept, so the game reads those values as it starts. The tests then steer play with
 * host.Run commands and read host.Click as whether the named object could be clicked. Console
 * output captured by Shown is matched as text to check what the game printed.
 */
using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The first start deletes all prefs, so the level can only be written after it. The restart
    /// keeps prefs, so the game starts already at that level.
    /// </summary>
    private static Host AtLevel(int level)
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("MainLevel", level);
        return Fresh.Restart(host);
    }

    private static double Coins()
    {
        // A missing key reads as 0. Callers compare the double to six decimal places.
        return ObscuredPrefs.GetDouble("TotalCoins", 0);
    }

    /// <summary>What the stand-ins showed (banner, popups, opened addresses) while the action ran.</summary>
    private static string Shown(Action action)
    {
        // The console is swapped for a StringWriter and put back in the finally block, so a
        // failing action still leaves later output going to the real console.
        TextWriter before = Console.Out;
        StringWriter shown = new StringWriter();
        Console.SetOut(shown);
        try { action(); } finally { Console.SetOut(before); }
        return shown.ToString();
    }

    [Theory]
    [InlineData(4, false, 0)]
    [InlineData(5, true, 37)]
    public void MoneyBirdFliesByFromLevelFiveAndPaysWhenClicked(int level, bool flies, double coins)
    {
        // At level 4 the bird is never clickable. At level 5 it is not clickable after the first
        // 42 seconds of play, but it is after 37 more, and it pays within 3 seconds of the click.
        Host host = AtLevel(level);
        host.Run("click Play");
        host.Run("wait 2");
        host.Run("wait 40");
        Assert.False(host.Click("MoneyBird"));
        host.Run("wait 37");
        Assert.Equal(flies, host.Click("MoneyBird"));
        host.Run("wait 3");
        Assert.Equal(coins, Coins(), 6);
    }

    [Fact]
    public void AfterAPauseTheBirdWaitsWithTheAwayReward()
    {
        Host host = Fresh.Start();
        ObscuredPrefs.SetInt("MainLevel", 5);
        string anHourAgo = "" + DateTime.Now.AddHours(-1);
        // The quit that follows saves the time and overwrites this value, so the next start sees
        // no time away.
        ObscuredPrefs.SetString("SysTime", anHourAgo);
        host = Fresh.Restart(host); // quit saves the time
        host.Run("click Play");
        host.Run("wait 2");
        // Written before the pause, this value is overwritten when the pause saves the time, so
        // the resume sees almost no time away and no bird is expected.
        ObscuredPrefs.SetString("SysTime", anHourAgo);
        host.Run("pause"); // pause saves the time
        host.Run("resume");
        Assert.False(host.Click("MoneyBird"));
        host.Run("pause");
        // Written after the pause, this value survives until the resume, which sees 1200 seconds
        // away and is expected to offer the bird with the away reward.
        ObscuredPrefs.SetString("SysTime", "" + DateTime.Now.AddSeconds(-1200));
        host.Run("resume");
        Assert.True(host.Click("MoneyBird"));
        host.Run("wait 3");
        Assert.Equal(74, Coins(), 6); // round(20 * 1.3^5)
    }

    [Theory]
    [InlineData(5, 20, 0)]
    [InlineData(4, 1200, 0)]
    [InlineData(5, 1000000, 22278)] // capped at 6000 minutes
    public void AwayRewardNeedsLevelFiveAndHalfAMinuteAndIsCapped(int level, int secondsAway, double coins)
    {
        // Twenty seconds away at level 5 and 1200 seconds at level 4 are both expected to pay
        // nothing, so the bird is clickable only when coins is above zero.
        Host host = AtLevel(level);
        host.Run("quit");
        ObscuredPrefs.SetString("SysTime", "" + DateTime.Now.AddSeconds(-secondsAway));
        // Start is called instead of Restart, because the quit has already run and the time
        // written after it must survive until the next start.
        host = Fresh.Start(true);
        Assert.Equal(coins > 0, host.Click("MoneyBird"));
        host.Run("click Play");
        host.Run("wait 3");
        Assert.False(host.Click("MoneyBird")); // paid once, not again at Play
        Assert.Equal(coins, Coins(), 6);
    }

    [Fact]
    public void MenuTogglesMusicAcrossRestartsShowsTheBoardAndOpensLinks()
    {
        Host host = Fresh.Start();
        host.Run("click Play");
        host.Run("wait 2");
        host.Run("click Music");
        host = Fresh.Restart(host);
        host.Run("click Play");
        host.Run("wait 2");
        Assert.Contains("Music", MasterAudio.MutedBuses);
        Assert.Equal("music_off", Fresh.Find<Image>("Music").sprite.name);
        host.Run("click Music");
        // Turning music back on is expected to save 0. The default of -1 tells a missing key apart
        // from that value.
        Assert.Equal(0, PlayerPrefs.GetInt("Music", -1));
        Assert.Empty(MasterAudio.MutedBuses);
        Assert.Equal("music_on", Fresh.Find<Image>("Music").sprite.name);

        // The level is written before the restart, so the score submitted below reports level 3.
        ObscuredPrefs.SetInt("MainLevel", 3);
        host = Fresh.Restart(host);
        host.Run("click Play");
        host.Run("wait 2");
        // As GameManager reports a new level.
        GameObject.FindWithTag("MainCamera").GetComponent<LeaderBoards>().submitScore();
        // Each click gets its own capture, so each assertion sees only what that one button
        // printed.
        Assert.Contains("Leaderboard level: 3", Shown(() => host.Run("click Leaderboards")));
        Assert.Contains("Opened https://www.facebook.com/ValriRo", Shown(() => host.Run("click Facebook")));
        Assert.Contains("Opened market://search?q=pub:ValriRo", Shown(() => host.Run("click Appstore")));
        Assert.Contains("Opened market://details?id=com.ValriRo.ClickAhoy", Shown(() => host.Run("click Rate")));
    }

    [Fact]
    public void AdsSignInShowTheBannerAndPayForACompleteVideo()
    {
        Host host = null;
        // The banner is printed during the first 0.2 seconds, so the start itself must run inside
        // the capture, and host is assigned from within the lambda.
        Assert.Contains("Banner shown at top", Shown(() => { host = Fresh.Start(); host.Run("wait 0.2"); }));
        Assert.Equal(1, PlayerPrefs.GetInt("Connected"));
        bool paid = false;
        // The rewarded video reports itself uninitialised, yet the reward callback is expected to
        // run before ShowRewardedVideo returns, and no audio bus may stay muted afterwards.
        Assert.False(AdsManager.instance.RewardedVideoIsInitialized());
        AdsManager.instance.ShowRewardedVideo(() => paid = true);
        Assert.True(paid);
        Assert.Empty(MasterAudio.MutedBuses);
    }

    [Fact]
    public void AdAudioGivesBackOnlyTheEffectsWhenTheMusicIsOff()
    {
        Host host = Fresh.Start();
        host.Run("click Play");
        host.Run("wait 2");
        host.Run("click Music");
        AdsManager.instance.RewardedVideoIsInitialized();
        AdsManager.instance.ShowRewardedVideo(() => { });
        // Music was switched off before the ad, so after the ad only the Music bus is expected to
        // stay muted while the effects come back.
        Assert.Equal(new[] { "Music" }, MasterAudio.MutedBuses);
    }

    [Theory]
    [InlineData(1, 1, false)] // bought no-ads: no banner
    [InlineData(0, 0, true)] // sign-in declined before: banner straight away
    public void BannerSkipsNoAdsAndSignInIsTriedOnlyWhenConnected(int noAds, int connected, bool banner)
    {
        Host host = Fresh.Start();
        host.Run("wait 0.2");
        ObscuredPrefs.SetInt("NoAds", noAds);
        PlayerPrefs.SetInt("Connected", connected);
        // Host is reassigned inside the lambda, so the restart and its first 1.5 seconds fall
        // inside the capture that decides whether the banner was shown.
        string shown = Shown(() => { host = Fresh.Restart(host); host.Run("wait 1.5"); });
        Assert.Equal(banner, shown.Contains("Banner shown at top"));
        // Whichever value Connected had, it is expected to be unchanged after the restart.
        Assert.Equal(connected, PlayerPrefs.GetInt("Connected"));
    }

    [Fact]
    public void AndroidBillingLoadsTheStoreAndGrantsNothing()
    {
        Host host = Fresh.Start();
        host.Run("wait 0.2");
        Assert.True(PaymentManagerAndroid.isInited);
        int paid = 0;
        for (int i = 0; i < 2; i++)
        {
            // Each of the two purchases in a row is expected to end in its own fail popup.
            Assert.Contains("Popup: Fail", Shown(() =>
            {
                PaymentManagerAndroid.purchase(PaymentManagerAndroid.NOADS, () => paid++);
                host.Run("wait 0.2");
            }));
        }
        PaymentManagerAndroid.restore(PaymentManagerAndroid.NOADS, () => paid++);
        host.Run("wait 0.2");
        // Neither the purchases nor the restore may call back, so the counter stays at 0.
        Assert.Equal(0, paid);
    }

    [Fact]
    public void IOSBillingLoadsTheStoreAndGrantsNothing()
    {
        Host host = Fresh.Start();
        // Unlike the Android manager, which is expected to be ready after the start alone, the iOS
        // manager is initialised explicitly here.
        PaymentManagerIOS.init();
        host.Run("wait 0.2");
        Assert.True(PaymentManagerIOS.isInited);
        int paid = 0;
        PaymentManagerIOS.restore(() => paid++);
        host.Run("wait 0.2");
        Assert.Contains("Popup: Fail", Shown(() =>
        {
            PaymentManagerIOS.buyItem(PaymentManagerIOS.NOADS, () => paid++);
            host.Run("wait 0.2");
        }));
        Assert.Equal(0, paid);
    }
}
