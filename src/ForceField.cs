using UnityEngine;

/// <summary>
/// Shield effect. AddImpact starts a ripple at the hit point, pushing along the direction; its
/// strength fades from 1 to nothing over fadeTime seconds. The renderer reads the public fields.
/// </summary>
public class ForceField : MonoBehaviour
{
    public float fadeTime = 0.5f;
    public Vector3 impactPoint;
    public Vector3 impactDirection;
    public float impactStrength;

    public void AddImpact(Vector3 point, Vector3 direction)
    {
        impactPoint = point;
        impactDirection = direction;
        impactStrength = 1f;
    }

    void Update()
    {
        impactStrength = Mathf.Max(0f, impactStrength - Time.deltaTime / fadeTime);
    }
}
