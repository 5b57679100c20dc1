/*
 * Shot fired by GreenWeapon along the camera's forward direction with the weapon's current damage.
 * On its first trigger contact it spawns a hit effect, deals one instant hit to the first matching
 * target type and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GreenWeaponProjectile : MonoBehaviour
{
    public float timeToLive;
    public float speed;
    public float damage;
    public GameObject hitPrefab;
    private Vector3 direction;

    Rigidbody bulletRigidbody;

    void Start()
    {
        Destroy(gameObject, timeToLive);
    }
    private void OnTriggerEnter(Collider other)
    {
        // The effect spawns on every trigger contact, even with objects that match none of the
        // target types below.
        var hitEffect = Instantiate(hitPrefab);
        hitEffect.transform.position = transform.position;

        if (other.GetComponent<EnemyController>() != null)
        {
            other.GetComponent<EnemyController>().GotHit(damage);

        }
        else if (other.GetComponent<ShieldProcessor>() != null)
        {
            other.GetComponent<ShieldProcessor>().GotHit(damage);
        }
        else if (other.GetComponent<CatLogic>() != null)
        {
            other.GetComponent<CatLogic>().GotHit(damage);
        }
        else if (other.GetComponent<BossCatLogic>() != null)
        {
            other.GetComponent<BossCatLogic>().GotHit(damage);
        }

        Destroy(gameObject);
    }

    public void Initialize(Vector3 direction, float damage)
    {
        this.damage = damage;
        bulletRigidbody = GetComponent<Rigidbody>();
        this.direction = direction.normalized;
        // VelocityChange sets the speed at once and ignores mass, so a unit camera forward with
        // speed 40 launches the shot at 40 units per second.
        bulletRigidbody.AddForce(direction * speed, ForceMode.VelocityChange);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
