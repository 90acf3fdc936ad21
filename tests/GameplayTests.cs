/*
 * Drives gameplay scene 1 and its ads through the Play helpers. Most tests load the scene, set
 * health, input, timers or static flags directly, advance the engine frame by frame, and then
 * check menus, PlayerPrefs keys, time scale, volume and the calls recorded on AndroidJavaObject.
 * TrafficTests puts the car spawned at load at a chosen place and speed and reads its wheels, with
 * BrakeProbe sampling brake torque inside the physics step. AndroidTests checks the bridge
 * singleton, whose kept callbacks run when a success message reaches the AndroidObj object that
 * loading scene 0 creates.
 */
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using Invector.vCharacterController;
using Invector.vCharacterController.AI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : Play
{
    /// <summary>
    /// Zero health on Player1 is the death the scene watches for, and nothing follows from it until
    /// later frames run.
    /// </summary>
    static void Die() => Get<vThirdPersonController>("Player1").currentHealth = 0;

    /// <summary>
    /// Zeroes each named enemy's health, then runs two frames (2/60 s rounds to 2) so the deaths
    /// are seen before the caller asserts.
    /// </summary>
    static void KillEnemies(params string[] names)
    {
        foreach (var name in names) Get<v_AIController>(name).currentHealth = 0;
        Wait(2f / 60);
    }

    [Fact]
    public void SceneStartResetsStateAndShowsTheSelectedModel()
    {
        // GunSelected 1 is expected to show the second player model, Player2, and to hide the
        // other two.
        PlayerPrefs.SetInt("GunSelected", 1);
        // Every flag and the time scale start at the wrong value, so the assertions prove that
        // scene start resets them.
        GameManager.GameOver = GameManager.LevelCleared = GameManager.GamePaused = GameManager.ViewAd = true;
        Time.timeScale = 0;
        Load(1);
        Assert.Equal(0f, Get<CanvasGroup>("Map").alpha);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameManager.GameOver || GameManager.LevelCleared || GameManager.GamePaused || GameManager.ViewAd);
        Assert.Equal(new[] { false, true, false }, new[] { "Player1", "Player2", "Player3" }.Select(p => Find(p).activeSelf));
    }

    [Fact]
    public void TimerCountsDownInMinutesAndSeconds()
    {
        Load(1);
        // One frame at 60 per second is expected to take 1/60 s off, leaving 125.4 s: the 125
        // whole seconds are 2 minutes and 5 seconds, and the fraction is dropped from the text.
        Get<ShowingTime>("Timer").startTime = 125.4f + 1f / 60;
        Engine.Frame();
        Assert.Equal("2m:5s", Get<Text>("TimerText").text);
    }

    [Fact]
    public void EscapeOrGamepausePauses()
    {
        Load(1);
        Input.keyDown = KeyCode.Escape;
        Engine.Frame();
        Assert.True(Find("PauseMenu").activeSelf);
        Assert.False(Find("GameplayMenu").activeSelf);
        // Pausing is expected to set this tiny time scale, not zero, so the exact value is
        // asserted.
        Assert.Equal(0.00001f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("adss_clear"));
        // Reloading the scene lets the second case, the gamepause message, start from an unpaused
        // state.
        Load(1);
        Send("GameManager", "gamepause");
        Engine.Frame();
        Assert.True(Find("PauseMenu").activeSelf);
    }

    [Fact]
    public void DeathEndsTheGameTwoSecondsLater()
    {
        Load(1);
        Die();
        // After 204 frames from death the menu must still be hidden, and by 216 frames it must be
        // shown, which pins the delay between those counts.
        Wait(3.4f);
        Assert.False(Find("GameOverMenu").activeSelf);
        Wait(0.2f);
        Assert.True(Find("GameOverMenu").activeSelf);
        Assert.False(Find("GameplayMenu").activeSelf || Find("LifePanel").activeSelf);
        // chaping() is the recorded interstitial call, and exactly one is expected at game over.
        Assert.Equal(1, Calls("chaping()"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("adss_gameover"));
    }

    [Fact]
    public void TimeOutEndsTheGameButNotWithinTheFirstSecondAndAHalf()
    {
        Load(1);
        Die();
        // Player1 is dead for 84 frames and then healed, and the next 300 frames must not bring
        // the game-over menu.
        Wait(1.4f);
        Get<vThirdPersonController>("Player1").currentHealth = 100;
        Wait(5);
        Assert.False(Find("GameOverMenu").activeSelf);
        // A timer set to zero must end the game within 126 frames.
        Get<ShowingTime>("Timer").startTime = 0;
        Wait(2.1f);
        Assert.True(Find("GameOverMenu").activeSelf);
    }

    [Fact]
    public void ReadyAdOffersARevive()
    {
        // With an ad ready, death opens the revive panel instead of the game-over menu, the close
        // button follows about two seconds later, and game over comes about three seconds after
        // that.
        Advertisement.ready = true;
        Load(1);
        Die();
        Wait(3.6f);
        Assert.True(Find("LifePanel").activeSelf);
        Assert.False(Find("Close").activeSelf || Find("GameOverMenu").activeSelf);
        Wait(2);
        Assert.True(Find("Close").activeSelf);
        Wait(3);
        Assert.True(Find("GameOverMenu").activeSelf);
    }

    [Fact]
    public void ReviveAdButtonCancelsBothReviveTimers()
    {
        Advertisement.ready = true;
        Load(1);
        Die();
        Wait(3.6f);
        // Taking the revive ad must cancel both pending steps, so neither the close button nor the
        // game-over menu appears in the next 360 frames.
        Send("GameManager", "ReviveAdButton");
        Assert.False(Find("LifePanel").activeSelf);
        Wait(6);
        Assert.False(Find("Close").activeSelf || Find("GameOverMenu").activeSelf);
    }

    [Fact]
    public void KillingAllEnemiesClearsTheLevel()
    {
        // Cash 50 plus the level reward is expected to give 150, and levelscleared takes levelno
        // 2, with LevelClear and adss_clear set to 1.
        PlayerPrefs.SetInt("Cash", 50);
        MenuManger.levelno = 2;
        Load(1);
        KillEnemies("Enemy1", "Enemy2");
        Wait(1);
        Assert.True(Find("LevelClearMenu").activeSelf);
        Assert.False(Find("GameplayMenu").activeSelf);
        Assert.Equal(new[] { 2, 1, 1, 150 }, new[] { "levelscleared", "LevelClear", "adss_clear", "Cash" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.Equal(1, Calls("chaping()"));
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void AReplayedLevelDoesNotLowerLevelsCleared()
    {
        // A levelscleared of 3 above levelno 1 must stay 3 and LevelClear stays 0, while Cash, not
        // set here, still ends at 100.
        PlayerPrefs.SetInt("levelscleared", 3);
        MenuManger.levelno = 1;
        Load(1);
        KillEnemies("Enemy1", "Enemy2");
        Assert.Equal(new[] { 3, 0, 100 }, new[] { "levelscleared", "LevelClear", "Cash" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void ThreeEnemiesMustAllDie()
    {
        Load(1);
        var level = Get<GameStateChecker>("Level");
        // A third enemy with 10 health joins the counted list, so killing the first two must not
        // clear the level.
        level.EnemyCounter = 3;
        level.EnemyHealth = level.EnemyHealth.Append(new GameObject("Enemy3").AddComponent<v_AIController>()).ToArray();
        level.EnemyHealth[2].currentHealth = 10;
        KillEnemies("Enemy1", "Enemy2");
        Assert.False(GameManager.LevelCleared);
        KillEnemies("Enemy3");
        Assert.True(GameManager.LevelCleared);
    }

    [Fact]
    public void EnemyHealthBarFollowsHealthAndGoesBelowOne()
    {
        Load(1);
        // The health bar is taken as Enemy1's first child.
        var bar = Find("Enemy1").transform.GetChild(0).gameObject;
        Get<v_AIController>("Enemy1").currentHealth = 40;
        Engine.Frame();
        // Health 40 is expected to fill 0.4 of the bar.
        Assert.Equal(0.4f, bar.GetComponent<Image>().fillAmount);
        Get<v_AIController>("Enemy1").currentHealth = 0.5f;
        Engine.Frame();
        // Below one health the bar is destroyed, and a destroyed object compares equal to null.
        Assert.True(bar == null);
    }

    /// <summary>
    /// Raises Player1 to the given height for one frame, then puts it at y 0, where the controller
    /// counts as grounded; the result is true when a Smoke clone exists and Player1's audio is
    /// playing.
    /// </summary>
    static bool Landed(float peak)
    {
        Load(1);
        var player = Find("Player1").transform;
        player.position = new Vector3(0, peak, 20);
        Engine.Frame();
        player.position = new Vector3(0, 0, 20);
        Engine.Frame();
        return Engine.objects.Any(o => o.name == "Smoke(Clone)") && Get<AudioSource>("Player1").isPlaying;
    }

    [Fact]
    public void HardLandingPlaysSoundAndSmokeForThreeAndAHalfSeconds()
    {
        Assert.True(Landed(6));
        // The smoke must be gone after 216 frames.
        Wait(3.6f);
        Assert.DoesNotContain(Engine.objects, o => o.name == "Smoke(Clone)");
    }

    /// <summary>
    /// A 2-unit drop must give no smoke or sound, while the 6-unit drop above does.
    /// </summary>
    [Fact]
    public void ASmallDropGivesNoLandingEffect() => Assert.False(Landed(2));

    [Fact]
    public void TrafficSpawnsEveryEightSecondsAndIsRemovedAtTheEnd()
    {
        Load(1);
        // One car is spawned at load at the spawner's position, a second exists after 480 frames,
        // and a car moved onto TrafficEnd is destroyed on the next frame.
        var cars = Engine.objects.Where(o => o.name == "Car(Clone)").ToList();
        Assert.Equal(Find("TrafficSpawner").transform.position, Assert.Single(cars).transform.position);
        Wait(8);
        Assert.Equal(2, Engine.objects.Count(o => o.name == "Car(Clone)"));
        cars[0].transform.position = Find("TrafficEnd").transform.position;
        Engine.Frame();
        Assert.True(cars[0] == null);
    }

    [Fact]
    public void ClickOnTheShieldStartsAFadingImpact()
    {
        Load(1);
        // A click at (-3, 0.5) is expected to hit the shield at z -1 facing +z, with an impact
        // strength that fades to zero within 30 frames.
        Input.mousePosition = new Vector3(-3, 0.5f, 0);
        Input.mouseUp = true;
        Engine.Frame();
        var field = Get<ForceField>("Shield");
        Assert.Equal(new Vector3(-3, 0.5f, -1), field.impactPoint);
        Assert.Equal(Vector3.forward, field.impactDirection);
        Assert.True(field.impactStrength > 0.9f);
        Wait(0.5f);
        Assert.Equal(0f, field.impactStrength);
    }

    [Fact]
    public void ClickOnTheCrateReleasesIt()
    {
        Load(1);
        Input.mousePosition = new Vector3(3, 0, 0);
        Input.mouseUp = true;
        Engine.Frame();
        // Releasing the crate means its rigidbody constraints are cleared to None.
        Assert.Equal(RigidbodyConstraints.None, Get<Rigidbody>("Crate").constraints);
    }

    [Fact]
    public void ModelInvokeShowsTheHiddenModelASecondLater()
    {
        Load(1);
        Assert.False(Find("HeroModel").activeSelf);
        Send("Hero", "ModelInvoke");
        // HeroModel must appear between 54 and 66 frames after ModelInvoke.
        Wait(0.9f);
        Assert.False(Find("HeroModel").activeSelf);
        Wait(0.2f);
        Assert.True(Find("HeroModel").activeSelf);
    }

    [Fact]
    public void NativeAdShowsWhileAnOverlayMenuIsOpen()
    {
        Load(1);
        Assert.False(Find("AdPanel").activeSelf || Find("NativePanel").activeSelf);
        // Opening the pause menu also opens the ad panel and the native ad, whose three images and
        // three texts are filled from the loaded ad.
        Input.keyDown = KeyCode.Escape;
        Engine.Frame();
        Assert.True(Find("AdPanel").activeSelf && Find("NativePanel").activeSelf);
        Assert.All(new[] { "AdImage", "AdIcon", "AdChoices" }, v => Assert.NotNull(Get<RawImage>(v).texture));
        Assert.All(new[] { "AdHeadline", "AdBody", "AdCallToAction" }, v => Assert.Contains("ca-app-pub-3940256099942544/2247696110", Get<Text>(v).text));
        Send("NativeAds", "Onnativehide");
        Assert.False(Find("NativePanel").activeSelf);
    }

    [Fact]
    public void AHiddenAdIsNotShownAgainWhenTheNextMenuOpens()
    {
        Load(1);
        Input.keyDown = KeyCode.Escape;
        Engine.Frame();
        Send("NativeAds", "Onnativehide");
        // After hiding the ad, unpausing and pausing again, the ad panel opens but the native
        // panel stays hidden.
        GameManager.GamePaused = false;
        Engine.Frame();
        Input.keyDown = KeyCode.Escape;
        Engine.Frame();
        Assert.True(Find("AdPanel").activeSelf);
        Assert.False(Find("NativePanel").activeSelf);
    }

    [Fact]
    public void AnAdWithNoMainImageShowsTheRest()
    {
        Load(1);
        var ads = Get<NativeAds>("NativeAds");
        ((UnifiedNativeAd)typeof(NativeAds).GetField("nativeAd", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ads)).images.Clear();
        Input.keyDown = KeyCode.Escape;
        Engine.Frame();
        Assert.Null(Get<RawImage>("AdImage").texture);
        Assert.NotNull(Get<RawImage>("AdIcon").texture);
        Assert.Contains("ca-app-pub-3940256099942544/2247696110", Get<Text>("AdHeadline").text);
    }

    [Fact]
    public void AdsSetUpUsesTestUnitsAndClearsInitializeOnce()
    {
        // The flag is set and time is stopped first, so the assertions prove that set-up clears
        // initializeOnce and restores time; BannerId is private and is read by reflection.
        Adsinitialization.initializeOnce = true;
        Time.timeScale = 0;
        Load(1);
        var ads = Get<Adsinitialization>("Ads");
        Assert.Equal("ca-app-pub-3940256099942544/6300978111", typeof(Adsinitialization).GetField("BannerId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ads));
        Assert.False(Adsinitialization.initializeOnce);
        Assert.Equal(1f, Time.timeScale);
    }
}

/// <summary>Reads a rear wheel as the physics step does, right after the car's FixedUpdate.</summary>
public class BrakeProbe : MonoBehaviour
{
    /// <summary>
    /// The wheel whose brake torque is copied on each physics step into brake, which holds the last
    /// value read.
    /// </summary>
    public WheelCollider wheel;
    public float brake;
    void FixedUpdate() => brake = wheel.brakeTorque;
}

public class TrafficTests : Play
{
    /// <summary>
    /// Loads scene 1 and moves the car spawned at load to (x, 0, z) with the given speed along z.
    /// </summary>
    static AdvancedVehicleAI Car(float x, float z, float speed)
    {
        Load(1);
        var car = Get<AdvancedVehicleAI>("Car(Clone)");
        car.transform.position = new Vector3(x, 0, z);
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
        return car;
    }

    static BrakeProbe Probe(AdvancedVehicleAI car)
    {
        var probe = new GameObject("Probe").AddComponent<BrakeProbe>();
        // Watching the rear-left wheel, so brake shows its torque as of the latest physics step.
        probe.wheel = car.WheelRL;
        return probe;
    }

    [Fact]
    public void CarDrivesItsRouteTurningTheWheelsAndSignalling()
    {
        // From rest at (90, -30), after 30 frames both rear wheels drive at full torque and the
        // front-left wheel steers right toward WP1, with its model's yaw matching the steer angle
        // to three decimals.
        var car = Car(90, -30, 0);
        Wait(0.5f);
        Assert.Equal(new[] { car.maxTorque, car.maxTorque }, new[] { car.WheelRL.motorTorque, car.WheelRR.motorTorque });
        Assert.True(car.WheelFL.steerAngle > 10, "WP1 lies to the right");
        Assert.Equal(car.WheelFL.steerAngle, car.WheelFLTransformS.localEulerAngles.y, 3);
        Assert.True(car.HeadLights.activeSelf);
        var spin = car.WheelRLTransform.localRotation;
        // A speed of 3 must turn the rear wheel model within one frame.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
        Engine.Frame();
        Assert.NotEqual(spin, car.WheelRLTransform.localRotation);
        car.transform.position = Find("WP1").transform.position;
        Engine.Frame();
        // Passing WP1 and standing at (100, 0, 30) before WP2 must light a blinker.
        car.transform.position = new Vector3(100, 0, 30);
        Engine.Frame();
        Assert.True(car.BlinkerLeft.activeSelf || car.BlinkerRight.activeSelf, "a sharp turn at WP2");
        foreach (var wp in new[] { "WP2", "WP3" })
        {
            car.transform.position = Find(wp).transform.position;
            Engine.Frame();
        }
        // After WP2 and WP3 the route wraps to WP1, which from (110, 0, -30) lies to the left.
        car.transform.position = new Vector3(110, 0, -30);
        Wait(0.5f);
        Assert.True(car.WheelFL.steerAngle < -10, "back to WP1, which lies to the left");
    }

    [Fact]
    public void AboveTopSpeedTheRearBrakesHold()
    {
        // A speed of 25 counts as above top speed: the probe sees the full brake value and the
        // rear wheel gets no drive.
        var car = Car(100, -60, 25);
        var probe = Probe(car);
        Wait(0.1f);
        Assert.Equal(car.brakeValue, probe.brake);
        Assert.Equal(0f, car.WheelRL.motorTorque);
    }

    [Fact]
    public void ACarStaysStoppedUntilEveryoneHasLeftItsTrigger()
    {
        var car = Car(100, -60, 10);
        var probe = Probe(car);
        // The 480 frames let a second car spawn, which matters later, and then the player steps
        // onto the car.
        Wait(8);
        var player = Find("Player1").transform;
        player.position = car.transform.position;
        Wait(2f / 60);
        Assert.True(car.stop);
        // Expected drag at speed 10: 4 * (2 * 10 + 20) / (2 * 20) = 4 * 40 / 40 = 4.
        Assert.Equal(4f * (2f * 10 + 20) / (2f * 20), car.GetComponent<Rigidbody>().drag);
        Assert.True(car.BrakeLights.activeSelf);
        car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Wait(2f / 60);
        Assert.Equal(car.brakeValue, probe.brake);
        // Moving the player away is not enough while the second car is still in the trigger; only
        // after that car is moved far off does the car go again at full torque.
        player.position = new Vector3(0, 0, 20);
        Wait(0.1f);
        Assert.True(car.stop, "the second car is still inside");
        Engine.objects.Last(o => o.name == "Car(Clone)").transform.position = new Vector3(300, 0, 300);
        Wait(0.1f);
        Assert.False(car.stop);
        Assert.Equal(car.maxTorque, car.WheelRL.motorTorque);
    }
}

public class AndroidTests : Play
{
    [Fact]
    public void AndroidBridgeCallsTheActivityAndRunsTheKeptCallback()
    {
        // single returns the same instance on each read.
        var tool = AndroidTool.single;
        Assert.Same(tool, AndroidTool.single);
        bool rewarded = false;
        // The callback is kept under AndroidToolEnum.None, and the success message with argument
        // "0" must run it.
        tool.CallAdEvent(AndroidToolEnum.None, () => rewarded = true);
        Load(0);
        Assert.Single(Engine.objects, o => o.name == "AndroidObj");
        Send("AndroidObj", "AdSuccessCallBack", "0");
        Assert.True(rewarded);
        tool.Ad2Func();
        tool.KeFu();
        tool.MoreGame();
        tool.Hide();
        tool.QuitGame();
        CallAndroidUtil.GetInstance.CallAndroid("chaping", 1, "x");
        // The list holds every call in the order made, ending with the direct CallAndroid call and
        // its two arguments.
        Assert.Equal(new[] { "GameVideo1(0)", "ChaPing()", "KeFu()", "MoreGame()", "Hide()", "QuitGame()", "chaping(1,x)" }, AndroidJavaObject.calls);
    }

    [Fact]
    public void AdSuccessWithNoCallbackKeptThrows()
    {
        AndroidTool.AdCallBack reward = () => { };
        AndroidTool.single.CallAdEvent(AndroidToolEnum.None, reward);
        // With the callback removed, a success message finds none kept, and the engine output must
        // show the exception text.
        AndroidTool.single.RemoveEvent(AndroidToolEnum.None, reward);
        Send("AndroidObj", "AdSuccessCallBack", "0");
        Assert.Contains("Exception: 此委托没有数据None", Engine.output);
    }
}
