/*
 * Runs the menu scene on a shared base class. Play resets the engine and registers the scenes as
 * each test instance is built, and gives helpers that find objects by name, send messages, count
 * recorded Android calls, load a scene plus one frame, and wait in 60-per-second frames. Because
 * the engine's object list and PlayerPrefs are static, the assembly attribute turns off parallel
 * test runs. MenuTests then checks first-launch rewards, panel navigation, model browsing and
 * buying, level loading, quality, quitting, links and the reward button.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh launch with empty PlayerPrefs and the example's scenes.</summary>
public abstract class Play
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test.
    /// </summary>
    protected Play()
    {
        Engine.Reset();
        Scenes.Register();
    }

    /// <summary>
    /// First throws when no object has the name, and with duplicate names it returns the earliest
    /// in Engine.objects.
    /// </summary>
    protected static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    /// <summary>
    /// With no value given, the message is sent with null.
    /// </summary>
    protected static void Send(string name, string method, object value = null) => Find(name).SendMessage(method, value);
    /// <summary>
    /// Counts only exact matches, so "chaping()" does not count "chaping(1,x)".
    /// </summary>
    protected static int Calls(string call) => AndroidJavaObject.calls.Count(c => c == call);

    /// <summary>
    /// The extra frame lets start-up code run before the test asserts.
    /// </summary>
    protected static void Load(int scene)
    {
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    protected static void Wait(float seconds)
    {
        // Seconds become rounded frames: 0.9 s is 54, 2/60 s is 2, and zero or less runs none.
        for (int n = (int)Math.Round(seconds * 60); n > 0; n--) Engine.Frame();
    }
}

public class MenuTests : Play
{
    [Fact]
    public void FirstLaunchGrantsCashAndUnlocksClearedLevels()
    {
        // With levelscleared 1, Level1 and Level2 unlock; the first launch grants 100 cash, and
        // the cash text follows later changes each frame.
        PlayerPrefs.SetInt("levelscleared", 1);
        Load(0);
        Assert.Equal(1, PlayerPrefs.GetInt("onetime"));
        Assert.Equal(1, PlayerPrefs.GetInt("Model1"));
        Assert.Equal(0, PlayerPrefs.GetInt("GunSelected"));
        Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(1, 5).Select(i => Get<Button>("Level" + i).interactable));
        Assert.Equal("100", Get<Text>("CashText").text);
        PlayerPrefs.SetInt("Cash", 70);
        Engine.Frame();
        Assert.Equal("70", Get<Text>("CashText").text);
    }

    [Fact]
    public void SecondLaunchGrantsNoSecondCash()
    {
        Load(0);
        Assert.Equal(100, PlayerPrefs.GetInt("Cash"));
        PlayerPrefs.SetInt("Cash", 30);
        // The second load must keep the 30 because the first launch already set onetime.
        Load(0);
        Assert.Equal(30, PlayerPrefs.GetInt("Cash"));
    }

    [Fact]
    public void NavigationSwitchesPanelsAndShowsInterstitials()
    {
        Load(0);
        NativeAds.isnativeshow = true;
        Send("MenuManager", "playbutttonss");
        Assert.False(Find("Main").activeSelf);
        Assert.True(Find("Store").activeSelf && Find("Models").activeSelf);
        Assert.False(NativeAds.isnativeshow);
        Send("MenuManager", "levelpanel");
        Assert.False(Find("Store").activeSelf);
        Assert.True(Find("Levels").activeSelf);
        Send("MenuManager", "backbuttonns");
        Assert.True(Find("Store").activeSelf && Find("Models").activeSelf);
        Assert.False(Find("Levels").activeSelf);
        // Each of the first three navigations shows an interstitial, and the return to Main adds
        // none.
        Assert.Equal(3, Calls("chaping()"));
        Send("MenuManager", "backbuttonns");
        Assert.True(Find("Main").activeSelf);
        Assert.False(Find("Store").activeSelf || Find("Models").activeSelf);
        Assert.Equal(3, Calls("chaping()"));
    }

    [Fact]
    public void BrowsingShowsOneModelWithItsPriceOrOwned()
    {
        Load(0);
        Send("MenuManager", "Next_Model");
        Assert.Equal(new[] { false, true, false }, new[] { "Model1", "Model2", "Model3" }.Select(m => Find(m).activeSelf));
        Assert.Equal(1, PlayerPrefs.GetInt("GunSelected"));
        Assert.Equal("100", Get<Text>("WorthText").text);
        Assert.True(Find("LockGun").activeSelf);
        Assert.False(Find("AcceptGun").activeSelf);
        Send("MenuManager", "Prev_Model");
        Assert.True(Find("Model1").activeSelf && Find("AcceptGun").activeSelf);
        Assert.Equal("已拥有", Get<Text>("WorthText").text);
    }

    [Fact]
    public void BrowsingStopsAtBothEnds()
    {
        Load(0);
        // Prev at model 0 stays at 0, and four Next calls stop at index 2, the last of three
        // models.
        Send("MenuManager", "Prev_Model");
        Assert.Equal(0, PlayerPrefs.GetInt("GunSelected"));
        for (int i = 0; i < 4; i++) Send("MenuManager", "Next_Model");
        Assert.Equal(2, PlayerPrefs.GetInt("GunSelected"));
        Assert.True(Find("Model3").activeSelf);
        Assert.Equal("500", Get<Text>("WorthText").text);
    }

    [Fact]
    public void BuyingWithEnoughCashOwnsTheModel()
    {
        Load(0);
        Send("MenuManager", "Next_Model");
        // The second model costs 100, which the first-launch cash covers.
        Send("MenuManager", "BuyBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("Model2"));
        Assert.True(Find("AcceptGun").activeSelf);
        Assert.False(Find("LockGun").activeSelf);
        Assert.Equal("EQU已拥有IPPED", Get<Text>("WorthText").text);
    }

    [Fact]
    public void BuyingWithTooLittleCashChangesNothing()
    {
        Load(0);
        Send("MenuManager", "Next_Model");
        Send("MenuManager", "Next_Model");
        // The third model costs 500, more than the 100 cash, so nothing changes.
        Send("MenuManager", "BuyBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("Model3"));
        Assert.True(Find("LockGun").activeSelf);
        Assert.Equal("500", Get<Text>("WorthText").text);
    }

    [Fact]
    public void LoadLevelShowsLoadingThenLoadsGameplayASecondLater()
    {
        Load(0);
        // The string "2" becomes levelno 2, and scene 1 must load between 54 and 66 frames later.
        Send("MenuManager", "Load_Level", "2");
        Assert.Equal(2, MenuManger.levelno);
        Assert.False(Find("Levels").activeSelf);
        Assert.True(Find("Loading").activeSelf);
        Assert.Equal(1, Calls("chaping()"));
        Wait(0.9f);
        Assert.DoesNotContain("Scene 1 loaded", Engine.output);
        Wait(0.2f);
        Assert.Contains("Scene 1 loaded", Engine.output);
        Assert.True(Find("GameManager").activeSelf);
    }

    [Fact]
    public void QualityButtonsSetLevels()
    {
        Load(0);
        foreach (var method in new[] { "High_Quality", "Med_Quality", "Low_Quality" }) Send("MenuManager", method);
        // High, Med and Low map to quality levels 2, 1 and 0, in that order.
        Assert.Equal(new[] { "Quality level set to 2", "Quality level set to 1", "Quality level set to 0" }, Engine.output.Where(l => l.StartsWith("Quality")));
    }

    [Fact]
    public void QuitButtonsQuit()
    {
        Load(0);
        Send("MenuManager", "Quit");
        Assert.True(Engine.quit);
        Engine.quit = false;
        Send("QuitButton", "Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LinksOpenStoreAddresses()
    {
        Load(0);
        foreach (var method in new[] { "MoreApps", "Rateuslink", "TruckSimulator", "MultilevelParking" }) Send("MenuManager", method);
        // Each link button must open its own https address, so four distinct ones are expected.
        Assert.Equal(4, Engine.output.Where(l => l.StartsWith("URL opened: https://")).Distinct().Count());
    }

    [Fact]
    public void RewardButtonShowsOnlyWhileAnAdIsReady()
    {
        Load(0);
        Assert.False(Find("RewardButton").activeSelf);
        Advertisement.ready = true;
        // The reward button follows ad readiness, picked up on the next frame.
        Engine.Frame();
        Assert.True(Find("RewardButton").activeSelf);
    }
}
