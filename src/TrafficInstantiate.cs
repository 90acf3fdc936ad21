using UnityEngine;

public class TrafficInstantiate : MonoBehaviour
{
    public GameObject Prefab;
    public Transform ttransform;
    // Start is called before the first frame update
    void Start()
    {
        // Spawns one Prefab at ttransform right away and then every 8 s. Nothing here removes
        // them.
        InvokeRepeating("SpawnTraffic", 0, 8);
    }

    // Update is called once per frame
    void Update()
    {

    }
    void SpawnTraffic()
    {
        Instantiate(Prefab, ttransform.position, ttransform.rotation);
    }
}
