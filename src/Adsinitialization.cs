/*
 * Resets time scale to normal on wake and, when the test flag is set, replaces the inspector ad
 * identifiers with fixed test values before clearing a shared one-time flag.
 */
using UnityEngine;

public class Adsinitialization : MonoBehaviour
{
    [SerializeField]private string BannerId;
    [SerializeField]private string InterstitialId;
	[SerializeField] private string unityid;
   	[SerializeField] private string admobRewardedVideo;
    public bool istest;
  public static bool initializeOnce=true;


  private void Awake()
    {
        Time.timeScale = 1;
        if (istest)
        {
      BannerId = "ca-app-pub-3940256099942544/6300978111";
            InterstitialId = "ca-app-pub-3940256099942544/1033173712";
			unityid = "YOUR_UNITY_GAME_ID";
			admobRewardedVideo= "ca-app-pub-3940256099942544/5224354917";
        }
        // Static, so once cleared it stays false for every later Awake in the same run.
        if (initializeOnce==true)
        {
            initializeOnce = false;
        }
    }




}
