/*
 * Fires the turret's projectiles at the target chosen by its parent EnemyController, while that
 * controller is not disabled, the cooldown has passed and the target is within range.
 */
using UnityEngine;

public class TurretGunController : MonoBehaviour
{
	public GameObject target;
	public GameObject projectilePrefab;
	public GameObject projectileSpawnPlace;
	public EnemyController controller;
	public float cooldown;
	float lastAttackTime;

	void Start()
    {
		// Needs an EnemyController on the parent object.
		controller = transform.parent.GetComponent<EnemyController>();
	}

    // Update is called once per frame
    void Update()
	{
		if (!controller.isDisabled)
        {
			target = controller.target;

			Fire();
		}
	}

	private void Fire()
	{
        if (target != null)
        {
			float distance = Vector3.Distance(target.transform.position, transform.position);
			if (lastAttackTime + cooldown < Time.time && distance < controller.range)
			{
				GetComponent<AudioSource>().Play();
				lastAttackTime = Time.time;
				var projectile = Instantiate(projectilePrefab);
				projectile.transform.position = projectileSpawnPlace.transform.position;
				Vector3 moveDirection = (target.transform.position - transform.position).normalized;
				// isEnemy tells the projectile whether to hurt the player or cats.
				projectile.GetComponent<TurretProjectileController>().Initialize(moveDirection, controller.isEnemy);
			}
		}
    }

	private void FixedUpdate()
    {
    }
}
