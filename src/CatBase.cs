using System.Collections;
using UnityEngine;

/// <summary>
/// What CatLogic and BossCatLogic share: running at the player, and taking hits and damage over
/// time as EnemyController does. Die runs when health reaches 0, before the cat is destroyed.
/// </summary>
public abstract class CatBase : MonoBehaviour
{
	public float health;
	public float speed;
	protected PlayerController player;

	protected virtual void Start()
	{
		player = FindObjectOfType<PlayerController>();
	}

	public void Dot(float damage, float time, GameObject effect)
	{
		var dotEffect = Instantiate(effect);

		StartCoroutine(Dotted(damage, time, dotEffect));
	}

	IEnumerator Dotted(float damage, float time, GameObject dotEffect)
	{
		float t = 0;
		while (t < time)
		{
			t += Time.deltaTime;
			GotHit(damage * Time.deltaTime);
			dotEffect.transform.position = transform.position;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		Destroy(dotEffect);
	}

	public void GotHit(float damage)
	{
		health -= damage;
	}

	protected abstract void Die();

	protected virtual void Update()
	{
		// Destroy takes effect at the end of the frame, so Die runs once.
		if (health <= 0)
		{
			Die();
			Destroy(gameObject);
			return;
		}
		// Runs straight at the player along the ground.
		var direction = player.transform.position - transform.position;
		direction.y = 0;
		transform.position += direction.normalized * speed * Time.deltaTime;
	}
}
