using UnityEngine;
using UnityEngine.UI;

public class ShowingTime : MonoBehaviour
{
    public Text timerText;
    public float startTime;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // This keeps counting below zero, and GameStateChecker reads it for timeout. Example: 125.4 shows
        // "2m:5s".
        startTime -= Time.deltaTime;
        string minutes = ((int)startTime / 60).ToString();
        string seconds = ((int)startTime % 60).ToString();

        timerText.text = minutes + "m:" + seconds + "s";
    }
}
