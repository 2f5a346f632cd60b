/*
 * Checks adMobManager by reading what the stubs print. xUnit builds a fresh instance for each
 * test, so the constructor resets PlayerPrefs, clears the static instance and points the console
 * at a new StringWriter. Launch then builds a manager the way a scene would, Printed drains the
 * start-up output, and the lines printed by the calls under test are compared. PlayerPrefs, the
 * instance and Console.Out are process-wide, so tests run one at a time, and any key that Start
 * should see must be stored before Launch.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// PlayerPrefs, adMobManager._instance and the console are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AdMobManagerTests
{
    readonly StringWriter output = new StringWriter();

    public AdMobManagerTests()
    {
        PlayerPrefs.DeleteAll();
        // A leftover instance would make each later test's manager stand aside, as the
        // second-manager test shows.
        adMobManager._instance = null;
        // Every Console.WriteLine in both stubs lands in this writer, which Printed reads and
        // empties.
        Console.SetOut(output);
    }

    // As the scene joins it: a GameObject, AddComponent, the inspector fields, then Start.
    static adMobManager Launch(string playId = "play", bool isOnTop = false)
    {
        var managerObject = new GameObject("AdMobManager");
        var manager = managerObject.AddComponent<adMobManager>();
        manager.AppID = "app";
        manager.BannerIdHome = "home";
        manager.BannerIdGameplay = "gameplay";
        manager.interAndroidIDPlay = playId;
        manager.interAndroidIDGameFinish = "level";
        manager.interAndroidIDGameExit = "exit";
        manager.isOnTop = isOnTop;
        manager.concentPromptObj = new GameObject("ConsentPrompt");
        // Start runs only after every field is set, because the expected load lines carry these
        // ids.
        managerObject.SendMessage("Start");
        return manager;
    }

    // The lines printed since the last call.
    string[] Printed()
    {
        // TrimEntries also strips a trailing '\r', so the lines compare the same whether WriteLine
        // ends with "\r\n" or "\n".
        var lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // Emptying the buffer makes the next call return only newer lines, which is why tests call
        // Printed once after Launch to discard the start-up output.
        output.GetStringBuilder().Clear();
        return lines;
    }

    /// <summary>
    /// The start-up tail: the request log, then play, level and exit loading in that order with the
    /// npa extra; for example, Loads("1") gives "interstitial play loaded npa=1".
    /// </summary>
    static string[] Loads(string npa) =>
        new[] { "Ads requested", $"interstitial play loaded npa={npa}", $"interstitial level loaded npa={npa}", $"interstitial exit loaded npa={npa}" };

    /// <summary>
    /// A missing choice or a stored 0 opens the prompt, while 1 or 2 do not; npa is "1" only for 2.
    /// </summary>
    [Theory]
    [InlineData(null, true, "0")]
    [InlineData(0, true, "0")]
    [InlineData(1, false, "0")]
    [InlineData(2, false, "1")]
    public void StartOpensThePromptUntilAChoiceIsStoredAndLoadsTheInterstitialsWithItsNpa(int? stored, bool prompt, string npa)
    {
        // The null case leaves the key absent, unlike a stored 0, yet both expect the prompt.
        if (stored.HasValue) PlayerPrefs.SetInt("myconcent", stored.Value);
        Launch();
        var expected = (prompt ? new[] { "ConsentPrompt shown" } : new string[0])
            .Append("MobileAds initialised with app id app").Concat(Loads(npa));
        Assert.Equal(expected, Printed());
    }

    [Fact]
    public void ASecondManagerDestroysItselfAndTheFirstIsKept()
    {
        var first = Launch();
        Printed();
        Launch();
        Assert.Same(first, adMobManager._instance);
        // Nothing is printed: no prompt, no initialising and no loads. The stub's SendMessage also
        // does nothing once its GameObject is destroyed.
        Assert.Empty(Printed());
    }

    [Fact]
    public void HomeBannerLoadsAtTheBottomWithNpaAndHidesAndShowsAndIsDestroyedWhenLoadedAgain()
    {
        // A choice of 2 makes each banner request carry npa=1.
        PlayerPrefs.SetInt("myconcent", 2);
        var manager = Launch();
        Printed();
        manager.LoadBanner1();
        manager.hideBannerView1();
        manager.showBannerView1();
        // The second load expects "destroyed" before the new load, so reloading replaces the old
        // banner.
        manager.LoadBanner1();
        Assert.Equal(new[] { "banner home loaded at Bottom npa=1", "banner home hidden", "banner home shown", "banner home destroyed", "banner home loaded at Bottom npa=1" },
            Printed());
    }

    [Theory]
    [InlineData(true, "banner gameplay loaded at Top npa=1")]
    [InlineData(false, "banner gameplay loaded at Bottom npa=1")]
    public void GameplayBannerLoadsOnTopElseAtTheBottomWithNpaAndIsDestroyedWhenLoadedAgain(bool isOnTop, string loaded)
    {
        PlayerPrefs.SetInt("myconcent", 2);
        var manager = Launch(isOnTop: isOnTop);
        Printed();
        manager.LoadBanner2();
        manager.hideBannerView2();
        manager.showBannerView2();
        manager.LoadBanner2();
        Assert.Equal(new[] { loaded, "banner gameplay hidden", "banner gameplay shown", "banner gameplay destroyed", loaded }, Printed());
    }

    [Theory]
    [InlineData(2, "1")]
    [InlineData(1, "0")]
    public void SetGameConsentStoresTheChoiceAndReloadsTheInterstitialsWithItsNpa(int choice, string npa)
    {
        var manager = Launch();
        Printed();
        manager.SetGameConsent(choice);
        Assert.Equal(choice, PlayerPrefs.GetInt("myconcent"));
        var destroyed = new[] { "interstitial play destroyed", "interstitial level destroyed", "interstitial exit destroyed" };
        // For a choice of 2 the expected lines are "Ads requested", the three destroyed lines,
        // then the play, level and exit loads with npa=1.
        Assert.Equal(Loads(npa).Take(1).Concat(destroyed).Concat(Loads(npa).Skip(1)), Printed());

        // PlayerPrefs is kept, so this acts as a restart with the choice stored, and the expected
        // output has no prompt line.
        adMobManager._instance = null; // the next launch
        Launch();
        Assert.Equal(Loads(npa).Prepend("MobileAds initialised with app id app"), Printed());
    }

    [Theory]
    [InlineData("ShowInterAdPlay", "play")]
    [InlineData("ShowInterAdLevelCompletion", "level")]
    [InlineData("ShowInterAdExit", "exit")]
    public void ALoadedInterstitialIsShownThenDestroyedAndLoadedAgain(string press, string id)
    {
        var manager = Launch();
        Printed();
        manager.gameObject.SendMessage(press);
        // Skip(1) leaves the first line, a log line, unchecked. The reload carries npa=0 because
        // no choice is stored.
        Assert.Equal(new[] { $"interstitial {id} shown", $"interstitial {id} closed", $"interstitial {id} destroyed", $"interstitial {id} loaded npa=0" },
            Printed().Skip(1));
    }

    [Fact]
    public void AnInterstitialThatDidNotLoadIsNotShownButDestroyedAndRequestedAgain()
    {
        // An empty id makes the stub's LoadAd fail. The show call then prints only its log line,
        // destroys the ad (the empty id leaves a double space) and requests it again, with no
        // shown or closed line.
        var manager = Launch(playId: "");
        Assert.Contains("interstitial failed to load: no ad unit id", Printed());
        manager.ShowInterAdPlay();
        Assert.Equal(new[] { "Showed adMob interstitial play", "interstitial  destroyed", "interstitial failed to load: no ad unit id" }, Printed());
    }

    [Fact]
    public void RemoveAdsSkipsLoadingHidingAndShowingTheBanners()
    {
        var manager = Launch();
        Printed();
        // The key is stored after Launch, so it is read at each call rather than at Start.
        PlayerPrefs.SetInt("RemoveAds", 1);
        manager.LoadBanner1();
        manager.hideBannerView1();
        manager.showBannerView1();
        manager.LoadBanner2();
        manager.hideBannerView2();
        manager.showBannerView2();
        Assert.Empty(Printed());
    }

    [Theory]
    [InlineData("OfferspecialNoAds")]
    [InlineData("AdRemove12")]
    public void EitherInterstitialPurchaseKeepsTheInterstitialsFromShowing(string key)
    {
        var manager = Launch();
        Printed();
        // Either key alone keeps all three silent, not even printing the log line.
        PlayerPrefs.SetInt(key, 1);
        manager.ShowInterAdPlay();
        manager.ShowInterAdLevelCompletion();
        manager.ShowInterAdExit();
        Assert.Empty(Printed());
    }

    [Fact]
    public void QuitDestroysTheThreeInterstitials()
    {
        var manager = Launch();
        Printed();
        manager.gameObject.SendMessage("OnApplicationQuit");
        // Quit destroys them in the order play, exit, level, not in their load order.
        Assert.Equal(new[] { "interstitial play destroyed", "interstitial exit destroyed", "interstitial level destroyed" }, Printed());
    }

    [Fact]
    public void AdRemove12AtStartRequestsNoInterstitialAndQuitDestroysNone()
    {
        PlayerPrefs.SetInt("AdRemove12", 1);
        var manager = Launch();
        manager.gameObject.SendMessage("OnApplicationQuit");
        // With AdRemove12 stored first, Start still shows the prompt and logs the request but
        // loads no interstitial, and quit prints no destroyed line.
        Assert.Equal(new[] { "ConsentPrompt shown", "MobileAds initialised with app id app", "Ads requested" }, Printed());
    }
}
