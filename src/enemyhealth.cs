/*
 * Each frame, fills this Image with the parent AI's current-to-max health ratio, and destroys the
 * bar once health drops below 1.
 */
using Invector.vCharacterController.AI;
using UnityEngine;
using UnityEngine.UI;

public class enemyhealth : MonoBehaviour
{
	public v_AIController Enemy;

	private float health;

	private void Start()
	{
		Enemy = gameObject.GetComponentInParent<v_AIController>();
	}

	private void Update()
	{
		health = Enemy.currentHealth;
		// For example, 50 out of 200 gives a fill of 0.25.
		gameObject.GetComponent<Image>().fillAmount = health / Enemy.maxHealth;
		if (health < 1f)
		{
			Destroy(gameObject);
		}
	}
}
