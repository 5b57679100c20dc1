using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weapon for slot 3. It fires GreenWeaponProjectile from "ProjectileSpawnPosition3" and shows
/// reload progress on the "WeaponSlot3" image.
/// </summary>
public class GreenWeapon : MonoBehaviour, IWeapon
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
        // Base values are saved in Start so that boosts always scale from the inspector values and
        // never stack.
        baseDamage = damage;
        baseCooldown = cooldown;
        currentCapacity = capacity;
    }

    public void AddDamageBoost()
    {
        // Resetting to the base first means calling this twice still gives 5x damage, not 25x.
        // Damage 10 becomes 50.
        damage = baseDamage;
        damage *= 5f;
    }

    public void RemoveDamageBoost()
    {
        damage = baseDamage;
    }

    public void AddAttackSpeed()
    {
        // Dividing by 3 triples the fire rate. A 0.3 s cooldown becomes 0.1 s.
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
            GameObject spawnPos = GameObject.Find("ProjectileSpawnPosition3");
            GameObject projectileObject = Instantiate(projectile);
            projectileObject.transform.position = spawnPos.transform.position; // or wherever else you've decided the projectiles are coming from;
            projectileObject.GetComponent<GreenWeaponProjectile>().Initialize(Camera.main.transform.forward, damage); // set the projectiles to go wherever the camera is facing.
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
            // The coroutine runs on the PlayerController, so the reload keeps going even if this
            // weapon object is disabled.
            FindObjectOfType<PlayerController>().StartCoroutine(ReloadTimer());
        }
    }

    private IEnumerator ReloadTimer()
    {
        isReloading = true;
        Image reloadCharger = GameObject.Find("WeaponSlot3").GetComponent<Image>();
        var t = 0.0f;
        // The fill reaches t / reloadTime after each wait, so it can end slightly above 1. If
        // reloadTime is 0 or less, the loop is skipped and the refill is instant.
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
