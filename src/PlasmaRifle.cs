using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weapon for slot 1. It fires PlasmaRifleProjectile from "ProjectileSpawnPosition1" and shows
/// reload progress on "WeaponSlot1".
/// </summary>
public class PlasmaRifle : MonoBehaviour, IWeapon
{
    public GameObject projectile;
    public float cooldown;
    public int capacity;
    public float reloadTime;
    private float baseCooldown;
    private float lastFireTime; // This tracks when you last fired. Use it to decide when you are able to fire again
    private int currentCapacity;  // This tracks how many shots are left in the gun before you need to reload.
    private bool isReloading; // use this so you can't reload before beginning the last reload and so you can't fire while in the process of reloading.
    public float damage;
    private float baseDamage;
    void Start()
    {
        // Base values are stored so that boosts replace rather than multiply the current values.
        baseDamage = damage;
        baseCooldown = cooldown;
        currentCapacity = capacity;
    }

    public void AddDamageBoost()
    {
        // Damage is 1.25x base and does not stack. Damage 20 becomes 25.
        damage = baseDamage;
        damage *= 1.25f;
    }

    public void RemoveDamageBoost()
    {
        damage = baseDamage;
    }

    public void AddAttackSpeed()
    {
        // The cooldown drops to a third, so 0.6 s becomes 0.2 s.
        cooldown = baseCooldown;
        cooldown /= 3;
    }

    public void RemoveAttackSpeed()
    {
        cooldown = baseCooldown;
    }

    public void Fire()
    {

        // check if you are able to fire (ie time since last fire time + cooldown < Time.time && we are not reloading rn
        if ((lastFireTime + cooldown < Time.time) && !isReloading)
        {
            GetComponent<AudioSource>().Play();
            GameObject spawnPos = GameObject.Find("ProjectileSpawnPosition1");
            GameObject projectileObject = Instantiate(projectile);
            projectileObject.transform.position = spawnPos.transform.position; // or wherever else you've decided the projectiles are coming from;

            projectileObject.GetComponent<PlasmaRifleProjectile>().Initialize(Camera.main.transform.forward, damage); // set the projectiles to go wherever the camera is facing.
            lastFireTime = Time.time;
            currentCapacity--; // Use one bullet. 
        }
    }

    public int GetCapacity()
    {
        return capacity;
    }

    public int GetCurrentCapacity()
    {
        // How many bullets are left?
        return currentCapacity;
    }

    public void Reload()
    {
        if (!isReloading)
        {
            // The coroutine runs on the PlayerController, not on this weapon.
            FindObjectOfType<PlayerController>().StartCoroutine(ReloadTimer());
        }
    }

    private IEnumerator ReloadTimer()
    {
        isReloading = true;
        Image reloadCharger = GameObject.Find("WeaponSlot1").GetComponent<Image>();
        var t = 0.0f;
        // The fill can exceed 1 on the last step. A reloadTime of 0 or less refills immediately.
        while (t < reloadTime)
        {
            t += Time.deltaTime;
            // Set your crosshair to show progression percent.

            yield return new WaitForSeconds(Time.deltaTime);
            reloadCharger.fillAmount = t / reloadTime;
        }
        currentCapacity = capacity;
        isReloading = false;
    }

}
