using UnityEngine;

public class DestroyedTraffic : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Deletes any Vehicle-tagged object that stays inside this trigger.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Vehicle")
        {
            Destroy(other.gameObject);
        }
    }

}
