/*
 * Runs the gameplay scene's end-of-level flow through public static flags: each frame, Update
 * reads ViewAd, hideRevive, the Escape key, GameOver, LevelCleared and GamePaused, then swaps
 * menus through the gamplaymanager, mutes audio and sets Time.timeScale. Start resets every flag
 * and once-guard, because static fields keep their values when a scene is reloaded. For a revive
 * offer, ViewAd schedules CloseTimeOver after 2 s and TimeOver after 5 s. ReviveAdButton sets
 * stopFailing, which turns both timers into no-ops. A clear writes progress and cash to
 * PlayerPrefs a single time per scene.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject mappp;

    public static bool continue_game = true;

    public static bool GameOver;

    public static bool LevelCleared;

    public static bool LifeReward;

    public static bool LifeAwarded;

    public static bool ViewAd;

    public static bool GamePaused;

    public static bool hideRevive;

    private float move;

    public Menu1 Levelclear_menu;

    public Menu1 Pause_Menu;

    public Menu1 GameOver_Menu;

    public Menu1 gameplaymenu;

    public gamplaymanager Manager;

    /// <summary>
    /// LevelClearedOnce and GameOverOnce stay true until their branch in Update has run. The result
    /// flags stay set every frame, so these guards keep the menu switch, the Android call and the
    /// PlayerPrefs writes to one run.
    /// </summary>
    private bool LevelClearedOnce;

    private bool GameOverOnce;

    public static bool PauseOnce;

    private AudioSource audio;

	private bool temp;

	/// <summary>
	/// Keeps the two revive timers from being scheduled again if ViewAd is raised a second time in
	/// the same scene.
	/// </summary>
	private bool ReviveTimeOver;

	public GameObject ShowLifePanel;

    public GameObject Close;



    /// <summary>
    /// Static, and reset only in Start, so a revive cancels the pending game over for the rest of
    /// the scene.
    /// </summary>
    public static bool stopFailing;



	private void Awake()
	{
		// Throws at the next line if no object tagged "Map" exists.
		mappp = GameObject.FindGameObjectWithTag("Map");
		mappp.GetComponent<CanvasGroup>().alpha = 0f;
		NativeAds.isnativeshow = false;
		// The scene may be entered with timeScale still 0 from a game over.
		Time.timeScale = 1f;
		Application.targetFrameRate = 60;
	}

	private void Start()
	{
		stopFailing = false;
        Cursor.visible = true;
		Screen.lockCursor = false;
		Time.timeScale = 1f;
		temp = true;
		ReviveTimeOver = false;
        audio = GetComponent<AudioSource>();
        GameOver = false;
        LevelCleared = LifeReward = LifeAwarded = ViewAd = false;
        AudioListener.volume = 1f;
        GamePaused = hideRevive = false;
        PlayerPrefs.SetInt("RewardVideo", 0);
        PlayerPrefs.SetInt("Load", 0);
        LevelClearedOnce = true;
        GameOverOnce = true;
        PauseOnce = true;
        LevelCleared = false;
        NativeAds.isnativeshow = false;
        mappp.GetComponent<CanvasGroup>().alpha = 0f;
	}

	private void Update()
	{
		if (ViewAd)
		{
            ShowLifePanel.SetActive(true);
            if (!ReviveTimeOver)
			{
				ReviveTimeOver = true;
				// If ViewAd is set at t, the Close button appears at t+2 s and GameOver at t+5 s,
				// unless ReviveAdButton ran first. Invoke counts scaled time, so pausing stretches
				// these delays.
				Invoke("CloseTimeOver", 2f);
				Invoke("TimeOver", 5f);
			}
            ViewAd = false;
		}
		if (hideRevive)
		{
			ReviveAdButton();
			hideRevive = true;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
        {
            // At 0.00001, one second of game time takes 100000 real seconds, so play is
            // effectively frozen.
            Time.timeScale = 0.00001f;
            GamePaused = true;
        }
        if (GameOver)
        {
            // Muted every frame while GameOver holds; the rest of the branch runs once.
            AudioListener.volume = 0f;
            if (GameOverOnce)
			{
				mappp.GetComponent<CanvasGroup>().alpha = 0f;
				Manager.OtherMenuopen(GameOver_Menu);
				Manager.OtherMenu(gameplaymenu);
				ShowLifePanel.SetActive(false);
                CallAndroidUtil.GetInstance.CallAndroid("chaping");
                Debug.Log("游戏失败");
                // Zero halts scaled time, so any pending Invoke timers stop too.
                Time.timeScale = 0f;
                GameOverOnce = false;
                PlayerPrefs.SetInt("adss_gameover", 1);
            }
        }

        // Checked before the pause branch, so the pause menu never opens once the level is
        // cleared.
        if (LevelCleared)
        {
            mappp.GetComponent<CanvasGroup>().alpha = 0f;
            AudioListener.volume = 0f;
			if (LevelClearedOnce)
			{
				// Progress only rises. With a stored 3 and levelno 5, 5 is written. Replaying
				// level 2 afterwards leaves 5 in place, while Cash still gains 100 on every clear.
				if (PlayerPrefs.GetInt("levelscleared") < MenuManger.levelno)
				{
                    PlayerPrefs.SetInt("levelscleared", MenuManger.levelno);
					PlayerPrefs.SetInt("LevelClear", 1);
                    PlayerPrefs.SetInt("adss_clear", 1);
                }
				PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 100);
				Cursor.visible = true;
				Screen.lockCursor = false;
				Manager.OtherMenuopen(Levelclear_menu);
				Manager.OtherMenu(gameplaymenu);
                CallAndroidUtil.GetInstance.CallAndroid("chaping");
                print("游戏成功");
                LevelClearedOnce = false;
                Time.timeScale = 1f;
            }
        }

        else if (GamePaused)
        {
            // Reached only when paused and not cleared. Menus and timeScale are reapplied every
            // frame, and only the log and the adss_clear write are limited by PauseOnce.
            Cursor.visible = true;
            Screen.lockCursor = false;
            Manager.OtherMenuopen(Pause_Menu);
			Manager.OtherMenu(gameplaymenu);
            Time.timeScale = 0.00001f;
            AudioListener.volume = 0f;
            if (PauseOnce)
            {
                Debug.Log("Pause");
                PauseOnce = false;
                PlayerPrefs.SetInt("adss_clear", 1);
            }

        }

        // Clears the native-ad flag whenever no end or pause state is active.
        if (!GamePaused && !GameOver && !LevelCleared)
		{
			NativeAds.isnativeshow = false;
		}
    }

    /// <summary>
    /// Called by name through Invoke from Update.
    /// </summary>
    public void TimeOver()
    {
        if (!stopFailing)
        {
            GameOver = true;
        }
    }

    private void CloseTimeOver()
    {
        if (!stopFailing)
        {
            Close.SetActive(true);
        }
    }

    /// <summary>
    /// Same effect as Escape; Update opens the pause menu on its next run.
    /// </summary>
    public void gamepause()
    {
        Time.timeScale = 0.00001f;
        GamePaused = true;
    }

    public void ShowAd()
	{

	}

	/// <summary>
	/// Hides the offer and sets stopFailing, so the scheduled TimeOver and CloseTimeOver calls do
	/// nothing.
	/// </summary>
	public void ReviveAdButton()
	{
        ShowLifePanel.SetActive(false);
        stopFailing = true;
    }

    private void Load()
	{
		// Shows the platform's large loading spinner.
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
	}
}
