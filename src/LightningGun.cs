using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weapon for slot 2. It fires LightningGunProjectile from "ProjectileSpawnPosition2" and shows
/// reload progress on "WeaponSlot2".
/// </summary>
public class LightningGun : MonoBehaviour, IWeapon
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
        // Base values are captured once so that the Add and Remove methods always restore or scale
        // from the inspector settings.
        baseDamage = damage;
        baseCooldown = cooldown;
        currentCapacity = capacity;
    }

    public void AddDamageBoost()
    {
        // Resetting first keeps the boost from compounding. Damage 10 becomes 12.5.
        damage = baseDamage;
        damage *= 1.25f;
    }

    public void RemoveDamageBoost()
    {
        damage = baseDamage;
    }

    public void AddAttackSpeed()
    {
        // The cooldown is a third of the base value, so 0.9 s becomes 0.3 s.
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
            GameObject spawnPos = GameObject.Find("ProjectileSpawnPosition2");
            GameObject projectileObject = Instantiate(projectile);
            projectileObject.transform.position = spawnPos.transform.position; // or wherever else you've decided the projectiles are coming from;

            projectileObject.GetComponent<LightningGunProjectile>().Initialize(Camera.main.transform.forward, damage); // set the projectiles to go wherever the camera is facing.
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
            // Started on the PlayerController so that the coroutine's lifetime does not depend on
            // this weapon being active.
            FindObjectOfType<PlayerController>().StartCoroutine(ReloadTimer());
        }
    }

    private IEnumerator ReloadTimer()
    {
        isReloading = true;
        Image reloadCharger = GameObject.Find("WeaponSlot2").GetComponent<Image>();
        var t = 0.0f;
        // The fill is updated after each wait, so it may overshoot 1 on the last step. A
        // reloadTime of 0 refills right away.
        while (t < reloadTime)
        {
            t += Time.deltaTime;
            // Set your crosshair to show progression percent.

            yield return new WaitForSeconds(Time.deltaTime);
            reloadCharger.fillAmount = t / reloadTime;
        }
        isReloading = false;
        currentCapacity = capacity;
    }

}
