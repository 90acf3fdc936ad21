using UnityEngine;

/// <summary>
/// A model's price in the store.
/// </summary>
public class ModelSpecs : MonoBehaviour
{
    public int Worth;
}
