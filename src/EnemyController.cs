/*
 * Drives a turret base: it picks a target, turns toward it horizontally, takes damage and shows
 * its health bar. While isEnemy is true it targets the player; once ShieldProcessor sets it to
 * false, it hunts the nearest cat. A hostile turret whose health reaches zero becomes disabled,
 * spawns an effect and stops targeting. TurretGunController reads target and isDisabled from here.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour
{
	public float speed;
	public GameObject target;
	public float health;
	float maxHealth;
	public float range;
	[HideInInspector]
	public bool isEnemy; //isEnemy == false -> turret looks for cats, 
	//isEnemy == true -> targets player
	public bool isDisabled;
	public GameObject disabledPrefab;
	GameObject disabledEffect;
	Image healthBar;

	void Start()
	{
		// Health scales with the stored difficulty multiplier, and maxHealth is captured after
		// scaling so the bar starts full.
		health *= PlayerPrefs.GetFloat("Diff");
		maxHealth = health;
		isDisabled = false;
		isEnemy = true;
		var parent = transform.parent;
		var canvas = parent.Find("Canvas");
		healthBar = canvas.Find("Image").GetComponent<Image>();
	}

	/// <summary>
	/// Damage over time: each step subtracts damage times the frame time, so the total is roughly
	/// damage × time, e.g. 10 over 3 s removes about 30 health. The effect follows the turret and
	/// is destroyed at the end.
	/// </summary>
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


	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position, range);
	}

	private void Update()
	{

		//Enemy logic
		if (!isDisabled)
		{
			if (target == null)
			{
				List<CatLogic> cats;
				if (!isEnemy)
				{
					cats = FindObjectsOfType<CatLogic>().ToList();
					if (cats.Count > 0)
					{
						target = cats.Where(w => w != null).OrderBy(o => Vector3.Distance(o.transform.position, transform.position)).FirstOrDefault().gameObject;
					}
				}
				else
				{
					var playerScript = FindObjectOfType<PlayerController>();
					target = playerScript.gameObject;
				}
			}
			else if (Vector3.Distance(target.transform.position, transform.position) > range)
			{
				target = null;
			}

			if (target != null)
			{
				// Aims half a unit above the target and turns at most 90 degrees per second; y is
				// zeroed so only the yaw changes.
				var direction = (target.transform.position + (Vector3.up * 0.5f) - transform.position).normalized;
				Vector3 newDirection = Vector3.RotateTowards(transform.forward, direction, 90f * Time.deltaTime, 0.0f);
				transform.rotation = Quaternion.LookRotation(new Vector3(newDirection.x, 0, newDirection.z));
			}
		}
		healthBar.fillAmount = health / maxHealth;
		if (health <= 0 && !isDisabled && isEnemy)
		{
			health = 0;
			disabledEffect = Instantiate(disabledPrefab);
			disabledEffect.transform.position = transform.position;
			isDisabled = true;
		}
	}
}
