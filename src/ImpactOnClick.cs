/*
 * On each left-button release, raycasts from the main camera through the cursor against this
 * collider alone, up to 1000 units, and passes a hit to ForceField.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(ForceField))]
public class ImpactOnClick : MonoBehaviour
{
	private new Collider collider;
	private ForceField forceField;

	private void Start()
	{
		collider = GetComponent<Collider>();
		forceField = GetComponent<ForceField>();
	}

	private void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
			RaycastHit hitInfo;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (collider.Raycast(ray, out hitInfo, 1000f))
			{
				// The negated normal points into the surface.
				forceField.AddImpact(hitInfo.point, -hitInfo.normal);
			}
		}
	}
}
