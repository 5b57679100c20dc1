using UnityEngine;

/// <summary>
/// The boss: runs at the player and is knocked back each time it hurts the player; its health is
/// shown on the player's boss bar, and bringing it to 0 wins the game.
/// </summary>
public class BossCatLogic : CatBase
{
	[HideInInspector]
	public float maxHealth;
	public float knockbackDistance = 5f;
	public bool knockback; // set by the player when the boss hits it

	protected override void Start()
	{
		base.Start();
		maxHealth = health;
	}

	protected override void Die()
	{
		player.Victory();
	}

	protected override void Update()
	{
		if (knockback)
		{
			var away = transform.position - player.transform.position;
			away.y = 0;
			transform.position += away.normalized * knockbackDistance;
			knockback = false;
		}
		base.Update();
	}
}
