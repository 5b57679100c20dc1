/*
 * Plasma shot launched along the camera direction with the weapon's damage. On each trigger
 * contact it spawns a hit effect and deals one instant hit to the first matching target type. It
 * is not destroyed on contact, so it keeps flying and can hit again until timeToLive expires.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlasmaRifleProjectile : MonoBehaviour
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
    }

    public void Initialize(Vector3 direction, float damage)
    {
        this.damage = damage;
        bulletRigidbody = GetComponent<Rigidbody>();
        // The stored direction adds the player's velocity, but the force below uses the direction
        // argument, so the launch velocity does not include the player's movement.
        this.direction = direction.normalized + FindObjectOfType<PlayerController>().GetComponent<Rigidbody>().velocity;
        bulletRigidbody.AddForce(direction * speed, ForceMode.VelocityChange);
    }
    // Update is called once per frame
    void Update()
    {

    }

}
