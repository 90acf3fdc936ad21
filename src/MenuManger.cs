/*
 * Runs the main menu: it moves between the main, store (with a model preview) and level panels,
 * refreshes cash and the reward button each frame, and loads the gameplay scene. State lives in
 * PlayerPrefs under Cash and levelscleared (which GameManager raises on a clear), plus one int per
 * model keyed by the model object's name and GunSelected, which shadows Cur_Model. The chosen
 * level goes into the static levelno, which GameManager reads in the next scene.
 */
using Invector.vCharacterController.AI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class MenuManger : MonoBehaviour
{
	public static bool txt_bool = true;

	public static bool sound_bool = true;

	public Text CashText;

	public GameObject[] Models;

	public GameObject Model;

	private int Length_Model;

	private int i_Model;

	/// <summary>
	/// Index into Models of the shown model. It starts at 0 whenever this component loads, matching
	/// the GunSelected reset in Start.
	/// </summary>
	private int Cur_Model;

	public static AsyncOperation async2;

	public GameObject loading;

	public GameObject main;

	public GameObject store;

	public GameObject levels;

	public GameObject rewardbtn;

	public GameObject LockImage;

	public GameObject AcceptBtn;

	public GameObject LockGun;

	public GameObject AcceptGun;

	public GameObject[] GraphicArray;

	public Text WorthText;

	public Text CheckText;

	public GameObject levelsbtn;

	/// <summary>
	/// Static, so it survives the scene load and is read by GameManager on a clear.
	/// </summary>
	public static int levelno;

	public Text sound;

    /// <summary>
    /// Steps back once: store goes to main, levels goes to store; on the main panel it does
    /// nothing.
    /// </summary>
    public void backbuttonns()
    {
        if (store.activeSelf == true)
        {
            main.SetActive(true);
            store.SetActive(false);
            Model.SetActive(false);

        }
        else
        {
            if (levels.activeSelf == true)
            {
                 store.SetActive(true);
                Model.SetActive(true);
                levels.SetActive(false);
                CallAndroidUtil.GetInstance.CallAndroid("chaping");
            }
        }
    }

    public void playbutttonss()
    {
        NativeAds.isnativeshow = false;
        main.SetActive(false);
		store.SetActive(true);
		Model.SetActive(true);
        CallAndroidUtil.GetInstance.CallAndroid("chaping");
    }

    public void levelpanel()
    {
		store.SetActive(false);
        levels.SetActive(true);
        CallAndroidUtil.GetInstance.CallAndroid("chaping");
    }
    public void Start()
    {
        // GetInt returns 0 for a missing key, so the 100 starting cash is granted only on first
        // run.
        if (PlayerPrefs.GetInt("onetime") == 0)
        {
            PlayerPrefs.SetInt("onetime", 1);
            PlayerPrefs.SetInt("Cash", 100);
        }
        // The first model is always marked owned.
        PlayerPrefs.SetInt(Models[0].name, 1);
        PlayerPrefs.SetInt("GunSelected", 0);
        Length_Model = Models.Length;
        async2 = null;
        Time.timeScale = 1f;
        // Enables children 0 through levelscleared inclusive. For example, a stored 3 unlocks four
        // buttons, so levelsbtn needs at least that many children or GetChild throws.
        for (int i = 0; i <= PlayerPrefs.GetInt("levelscleared"); i++)
        {
            levelsbtn.transform.GetChild(i).GetComponent<Button>().interactable = true;
        }
    }

    private void Update()
    {
        // Refreshed every frame so that purchases and rewards show at once.
        CashText.text = PlayerPrefs.GetInt("Cash").ToString();
        if (Advertisement.IsReady())
        {
            rewardbtn.SetActive(true);
        }
        else
        {
            rewardbtn.SetActive(false);
        }
    }

    /// <summary>
    /// Moves forward, clamped at the last model; at the end it only refreshes the UI. An ownership
    /// value of 1 shows the owned label and Accept button, otherwise the ModelSpecs Worth and the
    /// lock.
    /// </summary>
    public void Next_Model()
    {
        if (Cur_Model < Length_Model - 1)
        {
            Cur_Model++;
            PlayerPrefs.SetInt("GunSelected", PlayerPrefs.GetInt("GunSelected") + 1);
            Debug.Log(PlayerPrefs.GetInt("GunSelected"));
        }
        CheckText.text = " Models[Cur_Model] " + PlayerPrefs.GetInt(Models[Cur_Model].name);
        if (PlayerPrefs.GetInt(Models[Cur_Model].name) == 1)
        {
            AcceptGun.SetActive(true);
            LockGun.SetActive(false);
            WorthText.text = "已拥有";
        }
        else
        {
            WorthText.text = Models[Cur_Model].GetComponent<ModelSpecs>().Worth.ToString();
            AcceptGun.SetActive(false);
            LockGun.SetActive(true);
        }
        // Activates only the model at Cur_Model.
        i_Model = 0;
        while (i_Model < Length_Model)
        {
            if (i_Model == Cur_Model)
            {
                Models[i_Model].SetActive(true);
            }
            else
            {
                Models[i_Model].SetActive(false);
            }
            i_Model++;
        }
        // The final label depends on AcceptGun, which the ownership check above has just set.
        WorthText.text = Models[Cur_Model].GetComponent<ModelSpecs>().Worth.ToString();
        if (AcceptGun.activeSelf)
        {
            WorthText.text = "已拥有";
        }
    }

    /// <summary>
    /// Mirror of Next_Model, clamped at index 0, with GunSelected decremented in step.
    /// </summary>
    public void Prev_Model()
    {
        if (Cur_Model > 0)
        {
            Cur_Model--;
            PlayerPrefs.SetInt("GunSelected", PlayerPrefs.GetInt("GunSelected") - 1);
            Debug.Log(PlayerPrefs.GetInt("GunSelected"));
        }
        if (PlayerPrefs.GetInt(Models[Cur_Model].name) == 1)
        {
            AcceptGun.SetActive(true);
            LockGun.SetActive(false);
            WorthText.text = "已拥有";
        }
        else
        {
            AcceptGun.SetActive(false);
            LockGun.SetActive(true);
            WorthText.text = Models[Cur_Model].GetComponent<ModelSpecs>().Worth.ToString();
        }
        i_Model = 0;
        while (i_Model < Length_Model)
        {
            if (i_Model == Cur_Model)
            {
                Models[i_Model].SetActive(true);
            }
            else
            {
                Models[i_Model].SetActive(false);
            }
            i_Model++;
        }
    }

    /// <summary>
    /// Marks the current model owned only when Cash is at least its Worth; otherwise nothing
    /// changes.
    /// </summary>
    public void BuyBtn()
    {
        if (PlayerPrefs.GetInt("Cash") >= Models[Cur_Model].GetComponent<ModelSpecs>().Worth)
        {
            PlayerPrefs.SetInt(Models[Cur_Model].name, 1);
            LockGun.SetActive(false);
            AcceptGun.SetActive(true);
            WorthText.text = "EQU已拥有IPPED";
        }
    }

    /// <summary>
    /// Shows the loading panel, then loads build index 1 one second later. The delay runs on scaled
    /// time, which Start set to 1.
    /// </summary>
    public void Load_Level(int i)
    {
        print("pe");
        levelno = i;
        levels.SetActive(false);
        loading.SetActive(true);
        Invoke("LoadGameplayScene", 1f);
        CallAndroidUtil.GetInstance.CallAndroid("chaping");
    }
    void LoadGameplayScene()
    {
            Application.LoadLevel(1);
    }

    public void reward()
    {

    }

    /// <summary>
    /// The argument is an index into the project's quality levels; true applies expensive changes
    /// such as anti-aliasing at once.
    /// </summary>
    public void High_Quality()
    {
        QualitySettings.SetQualityLevel(2, true);
    }

    public void Med_Quality()
    {
        QualitySettings.SetQualityLevel(1, true);
    }

    public void Low_Quality()
    {
        QualitySettings.SetQualityLevel(0, true);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void MoreApps()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example%20Studio");
    }

    public void Rateuslink()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.superheros.fight.arena");
    }

    public void TruckSimulator()
    {
        Application.OpenURL("https://itunes.apple.com/us/app/example-truck-game/id1000000001?ls=1&mt=8");
    }

    public void MultilevelParking()
    {
        Application.OpenURL("https://itunes.apple.com/us/app/example-parking-game/id1000000002?ls=1&mt=8");
    }
}
