/*
 * A turret shot pushed once by a velocity change and destroyed after timeToLive seconds. A hostile
 * shot damages the player by 7 and a friendly one damages a cat by 10; it vanishes on that hit and
 * passes through anything else.
 */
using UnityEngine;

public class TurretProjectileController : MonoBehaviour
{
    public float timeToLive;
    public float speed;
    private Vector3 direction;
    Rigidbody bulletRigidbody;
    bool isEnemy;

    private void OnTriggerEnter(Collider other)
    {
        if (isEnemy)
        {
            if (other.GetComponent<PlayerController>() != null)
            {
                other.GetComponent<PlayerController>().GotHit(7);
                Destroy(gameObject);
            }
        }
        else
        {
            if (other.GetComponent<CatLogic>() != null)
            {
                other.GetComponent<CatLogic>().GotHit(10);
                Destroy(gameObject);
            }
        }
    }

    public void Initialize(Vector3 direction, bool isEnemy)
    {
        bulletRigidbody = GetComponent<Rigidbody>();
        this.isEnemy = isEnemy;
        this.direction = direction.normalized;
        // VelocityChange sets the speed at once regardless of mass, so with a unit direction the
        // shot travels speed units per second.
        bulletRigidbody.AddForce(direction * speed, ForceMode.VelocityChange);
    }

    void Start()
    {
        Destroy(gameObject, timeToLive);
    }

    private void Update()
    {
        
    }
}
