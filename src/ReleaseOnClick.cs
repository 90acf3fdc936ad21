/*
 * Once a mouse press on this collider ends, removes all Rigidbody constraints.
 */
using UnityEngine;

public class ReleaseOnClick : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnMouseUp()
	{
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
	}
}
