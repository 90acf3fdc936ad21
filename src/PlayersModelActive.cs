using UnityEngine;

public class PlayersModelActive : MonoBehaviour
{
    public GameObject PlayerModel;
    // Start is called before the first frame update
    void Start()
    {
        PlayerModel.SetActive(false);
    }

    /// <summary>
    /// Shows the model 1 s after the call. Start hides it.
    /// </summary>
    public void ModelInvoke()
    {
        Invoke("PlayerActivated", 1f);
    }
    void PlayerActivated() { 
        PlayerModel.SetActive(true);
    }
}
