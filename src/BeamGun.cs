/*
 * Implements the beam weapon behind IWeapon. Fire spawns a BeamGunProjectile aimed along the main
 * camera's forward axis and spends one round; a cooldown limits it, and it does nothing during a
 * reload. Reload runs a timed coroutine that fills the WeaponSlot4 image and then refills the
 * magazine. The boost methods always recompute from the values captured in Start, so boosts do not
 * compound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeamGun : MonoBehaviour, IWeapon
{
	public GameObject projectile;
	public float cooldown;
	float baseCooldown;
	public int capacity;
	public float reloadTime;
	float lastFireTime;
	int currentCapacity;
	bool isReloading;
	public float damage;
	float baseDamage;

	void Start()
    {
		baseDamage = damage;
        baseCooldown = cooldown;
		currentCapacity = capacity;
	}

	public void Fire()
	{
		// Fire does not check ammo; PlayerController.Shoot checks GetCurrentCapacity before
		// calling it.
		if (lastFireTime + cooldown < Time.time && !isReloading)
		{
			GetComponent<AudioSource>().Play();
			var projectileSpawnPlace = GameObject.Find("ProjectileSpawnPosition4");
			var objectToSpawn = Instantiate(projectile);
			objectToSpawn.transform.position = projectileSpawnPlace.transform.position;
			objectToSpawn.GetComponent<BeamGunProjectile>().Initialize(Camera.main.transform.forward, damage);
			lastFireTime = Time.time;
			currentCapacity--;
		}
	}

	public int GetCapacity()
	{
		return capacity;
	}

	public int GetCurrentCapacity()
	{
		return currentCapacity;
	}

	public void Reload()
	{
		if (!isReloading)
		{
			// The coroutine runs on the PlayerController, so it keeps going even when weapon
			// switching deactivates this object.
			FindObjectOfType<PlayerController>().StartCoroutine(ReloadTimer());
		}
	}

	IEnumerator ReloadTimer()
	{
		isReloading = true;
		var reloadCharger = GameObject.Find("WeaponSlot4").GetComponent<Image>();

		float t = 0;
		while (t < reloadTime)
		{
			t += Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
			reloadCharger.fillAmount = t / reloadTime;
		}

		isReloading = false;
		currentCapacity = capacity;
	}

	public void AddDamageBoost()
    {
		damage = baseDamage;
		damage *= 1.25f;
	}

	public void RemoveDamageBoost()
	{
		damage = baseDamage;
	}

	public void AddAttackSpeed()
	{
		cooldown = baseCooldown;
		// Dividing by 3 triples the fire rate, e.g. a base cooldown of 0.3 s becomes 0.1 s.
		cooldown /= 3;
	}

	public void RemoveAttackSpeed()
	{
		cooldown = baseCooldown;
	}
}
