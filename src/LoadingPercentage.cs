/*
 * Holds a Text reference; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPercentage : MonoBehaviour
{
    public Text _MyText;

    private void Start()
	{
	}

	private void Update()
	{
	}
}
