using Invector.vMelee;
using UnityEngine;

/// <summary>
/// Holds references only. Start and Update do nothing.
/// </summary>
public class BabloSound : MonoBehaviour
{
    public vMeleeManager Accesshealth;
    public AudioClip voiceofbablo;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
