using UnityEngine;

// You may or may not want different weapon classes for each weapon. I thought that it would be better to have it all in one.
// Each weapon will need to have a "projectile" variable (which is assigned in the unity editor), so it can instantiate (spawn)
// the correct projectile. If you need any additional information, such as speed, add it here.
public interface IWeapon
{
    void AddDamageBoost();
    void RemoveDamageBoost();
    void AddAttackSpeed();
    void RemoveAttackSpeed();

    void Fire();
    void Reload();
    int GetCapacity();
    int GetCurrentCapacity();
}
