/*
 * Beam shot that, once launched by Initialize, applies damage over time to the first enemy, shield
 * or cat-type target it overlaps and then removes itself. Start also schedules its destruction
 * after timeToLive seconds as a fallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeamGunProjectile : MonoBehaviour
{
    public float timeToLive;
    public float speed;
    public float dotTime;
    public float damage;
    public GameObject hitPrefab;
    private Vector3 direction;
    private GameObject target;
    private Vector3 lastpos;

    Rigidbody bulletRigidbody;

    void Start()
    {
        Destroy(gameObject, timeToLive);
    }
    private void OnTriggerStay(Collider other)
    {
        // The checks run in this order, and only the first matching component receives Dot, so an
        // object that carries several of these types is hit once.
        if (other.GetComponent<EnemyController>() != null)
        {
            other.GetComponent<EnemyController>().Dot(damage, dotTime, hitPrefab);
        }
        else if (other.GetComponent<ShieldProcessor>() != null)
        {
            other.GetComponent<ShieldProcessor>().Dot(damage, dotTime, hitPrefab);
        }
        else if (other.GetComponent<CatLogic>() != null)
        {
            other.GetComponent<CatLogic>().Dot(damage, dotTime, hitPrefab);
        }
        else if (other.GetComponent<BossCatLogic>() != null)
        {
            other.GetComponent<BossCatLogic>().Dot(damage, dotTime, hitPrefab);
        }

        // Freezing the body stops its motion while Destroy waits until the end of the frame.
        bulletRigidbody.isKinematic = true;

        Destroy(gameObject);
    }

    public void Initialize(Vector3 direction, float damage)
    {
        this.damage = damage;
        bulletRigidbody = GetComponent<Rigidbody>();

        this.direction = direction.normalized;
        bulletRigidbody.AddForce(direction * speed, ForceMode.VelocityChange);
    }
    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {

    }
}
