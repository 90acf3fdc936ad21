/*
 * Decides when a level ends. Start shows the player character matching the saved "GunSelected"
 * choice and arms the game-over check after 1.5 seconds. Update then watches the tagged player's
 * health, the ShowingTime countdown and the assigned enemies' health, and sets static GameManager
 * flags for game over, a rewarded-ad offer or level clear.
 */
using Invector.vCharacterController;
using Invector.vCharacterController.AI;
using UnityEngine;
using UnityEngine.Advertisements;

public class GameStateChecker : MonoBehaviour
{
    private GameObject Player;
    private GameObject[] EnemyCharacter;
    public GameObject[] PlayerCharacter;
    public vThirdPersonController Playerhealth;
    public ShowingTime countDown;
    public int EnemyCounter = 0;
    public v_AIController[] EnemyHealth;
    public int EnemydeadCounter;
    /// <summary>
    /// Static and reset in Start, so game over is scheduled at most once until the next Start.
    /// </summary>
    public static bool once;
    private bool checkupdate;
    // Start is called before the first frame update
    void Start()
    {
        once = checkupdate = false;
        if (PlayerPrefs.GetInt("GunSelected", 0) == 0)
        {
            PlayerCharacter[0].SetActive(true);
            PlayerCharacter[1].SetActive(false);
            PlayerCharacter[2].SetActive(false);
        }
        if (PlayerPrefs.GetInt("GunSelected", 0) == 1)
        {
            PlayerCharacter[0].SetActive(false);
            PlayerCharacter[1].SetActive(true);
            PlayerCharacter[2].SetActive(false);
        }
        if (PlayerPrefs.GetInt("GunSelected", 0) == 2)
        {
            PlayerCharacter[0].SetActive(false);
            PlayerCharacter[1].SetActive(false);
            PlayerCharacter[2].SetActive(true);
        }
        // Until this runs, Update ignores zero health or an expired timer.
        Invoke("EnableGameOverCheck" , 1.5f);
    }

    void EnableGameOverCheck()
    {
        checkupdate = true;
    }
    // Update is called once per frame
    void Update()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        Playerhealth = Player.GetComponent<vThirdPersonController>();
        print("Once" + once);
        if (Playerhealth.currentHealth <= 0 || countDown.startTime <= 0)
        {
            // CallGameover runs 2 seconds later; setting once keeps later frames from scheduling
            // it again.
            if (!once && checkupdate)
            {
                Invoke("CallGameover", 2f);
                print("This Called ?");
                once = true;  
            }
        }

        // Only counts of 2 or 3 are checked; with any other EnemyCounter the level is never
        // cleared here.
        if (EnemyCounter == 2 && EnemyHealth[0].currentHealth <= 0 && EnemyHealth[1].currentHealth <= 0)
        {
            CallGameclear();
        }
        if (EnemyCounter == 3 && EnemyHealth[0].currentHealth <= 0 && EnemyHealth[1].currentHealth <= 0 && EnemyHealth[2].currentHealth <= 0)
        {
            CallGameclear();
        }
    }
    public void CallGameover()
    {
        // The first failure with an ad ready offers a rewarded ad and sets LifeReward, so a second
        // failure ends the game.
        if (Advertisement.IsReady() && !GameManager.LifeReward)
        {
            GameManager.ViewAd = true;
            GameManager.LifeReward = true;  
        }
        else
            GameManager.GameOver = true;
    }
    public void CallGameclear()
    {
        GameManager.LevelCleared = true;
    }

}
