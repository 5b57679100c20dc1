/*
 * A shield generator the player restores by shooting it. Damage lowers its health until it reaches
 * zero; it then turns its linked turrets friendly and starts spawning powerups. From then on, each
 * frame resets the turrets to 100 health, not hostile and not disabled, so EnemyController makes
 * them seek cats.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShieldProcessor : MonoBehaviour
{
	public float health;
	float maxHealth;
	public GameObject shield;
	public Material goodMaterial;
	public List<EnemyController> turrets;
	public GameObject powerupPrefab;

	bool onlyOnce;
	Image healthBar;

	void Start()
    {
		health *= PlayerPrefs.GetFloat("Diff");
		maxHealth = health;
		onlyOnce = false;
		var canvas = transform.Find("Canvas");
		healthBar = canvas.Find("HealthBar").GetComponent<Image>();
	}

	public void Dot(float damage, float time, GameObject effect)
    {
		var dotEffect = Instantiate(effect);

		StartCoroutine(Dotted(damage, time, dotEffect));
	}

	IEnumerator Dotted(float damage, float time, GameObject dotEffect)
    {
		float t = 0;
		while (t < time)
		{
			t += Time.deltaTime;
			GotHit(damage * Time.deltaTime);
			dotEffect.transform.position = transform.position;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		Destroy(dotEffect);
	}

	public void GotHit(float damage)
	{
		health -= damage;
	}

	// Update is called once per frame
	void Update()
	{
		healthBar.fillAmount = health / maxHealth;
		if (health <= 0)
        {
			health = 0;
			GetComponent<MeshRenderer>().material = goodMaterial;
			turrets.ForEach(f => f.health = 100);
			turrets.ForEach(f => f.isEnemy = false);
			turrets.ForEach(f => f.isDisabled = false);
			// Runs once: it counts this shield toward PlayerController.shieldsFixed and clears
			// turret targets so they acquire a cat instead of the player.
			if (!onlyOnce)
			{
				StartCoroutine(SpawnPowerups());
				onlyOnce = true;
				FindObjectOfType<PlayerController>().shieldsFixed++;
				turrets.ForEach(f => f.target = null);
			}
		}
    }

	/// <summary>
	/// Every 20 s, while fewer than 3 spawned powerups survive, it adds one at a random point
	/// within 30 units horizontally and 1 unit up. Destroyed objects compare equal to null, so
	/// picked-up powerups free a slot.
	/// </summary>
	IEnumerator SpawnPowerups()
    {
		List<GameObject> powerups = new List<GameObject>();

		while (true)
		{
			if (powerups.Where(w => w != null).Count() < 3)
			{
				var powerup = Instantiate(powerupPrefab);
				var RNG = Random.insideUnitCircle * 30f;

				powerup.transform.position = transform.position + new Vector3(RNG.x, 1, RNG.y);
				powerups.Add(powerup);
			}

			yield return new WaitForSeconds(20f);
		}
	}
}
