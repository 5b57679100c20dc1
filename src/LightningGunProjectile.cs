/*
 * Lightning shot that flies along the given direction and takes a random velocity kick on every
 * physics step. On its first trigger contact it spawns a hit effect, deals one instant hit to the
 * first matching target type and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightningGunProjectile : MonoBehaviour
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

        // Only the first matching component, in this order, takes the hit.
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
        bulletRigidbody.AddForce(direction * speed, ForceMode.VelocityChange);
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each axis gets a random value between -50 and 50, scaled by the step time. With a 0.02
    /// second fixed step, one kick changes the velocity by at most 1 unit per second on each axis,
    /// which makes the path jitter.
    /// </summary>
    void FixedUpdate()
    {
        float min = -50f;
        float max = 50f;
        float valX = Random.Range(min, max);
        float valY = Random.Range(min, max);
        float valZ = Random.Range(min, max);
        Vector3 dirMotion = new Vector3(valX, valY, valZ) * Time.deltaTime;

        // The body is fetched again here, so the kick still works if a physics step runs before
        // Initialize.
        bulletRigidbody = GetComponent<Rigidbody>();
        bulletRigidbody.AddForce(dirMotion, ForceMode.VelocityChange);



    }

}
