using Invector.vCharacterController;
using UnityEngine;

public class JumpEffectScript : MonoBehaviour
{

    [Tooltip("This is the Y distance the character must fall from before taking damage."), SerializeField]
    public float damageThreshold = 3f;
    [Tooltip("This is the multiplier used in the damage formula."), SerializeField]
    public float damageMultiplier = 2.85f;
    public AudioClip Jumpeffectsound;
    public GameObject particle;
    private bool firstCall = true;
    private ParticleSystem footParticle;
    private vThirdPersonController vController;
    private float startYPos;
    private float endYPos;
    private bool damaged;
    // Start is called before the first frame update
    void Awake()
    {
        vController = GetComponent<vThirdPersonController>();
    }

    void Start()
    {
        // Needs an AudioSource on this object, and swaps its clip to the landing sound.
        GetComponent<AudioSource>().playOnAwake = false;
        GetComponent<AudioSource>().clip = Jumpeffectsound;
        particle.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {

        // startYPos tracks the highest point while airborne. Rising above it restarts the
        // measurement from the new height.
        if (!vController.isGrounded)
        {
            if (this.transform.position.y > startYPos)
            {
                firstCall = true;
            }
            if (firstCall)
            {
                firstCall = false;
                damaged = true;
                startYPos = this.transform.position.y;
            }
        }
        else
        {
            endYPos = this.transform.position.y;

            if (damaged)
            {

                // Measured from the peak: a peak of 10 and a landing at 6.5 gives 3.5 > 3, so the
                // effect plays. Every landing ends the measurement, so the next jump has its own peak.
                if (startYPos - endYPos > damageThreshold)
                {
                    GetComponent<AudioSource>().Play();
                    var smoke = Instantiate(particle, transform.position, Quaternion.Euler(-90, 0, 0));
                    // The smoke instance is removed after 3.5 s.
                    Destroy(smoke, 3.5f);
                    Debug.Log("foot effect on");
                }
                damaged = false;
                firstCall = true;
            }
        }
    }
}
