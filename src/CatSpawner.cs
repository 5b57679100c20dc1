using UnityEngine;

/// <summary>
/// Once the player enables it, spawns a cat near itself every cooldown while fewer than catLimit
/// are killed, then the boss, once. In endless mode ("Endless" is 1) cats keep coming and no boss.
/// </summary>
public class CatSpawner : MonoBehaviour
{
	public bool enableSpawner;
	public int catLimit;
	public float cooldown;
	public float spawnRadius;
	public GameObject catPrefab;
	public GameObject bossPrefab;
	float lastSpawnTime;
	bool bossSpawned;
	bool isEndlessMode;
	PlayerController player;

	void Start()
	{
		isEndlessMode = (PlayerPrefs.GetInt("Endless") == 1);
		player = FindObjectOfType<PlayerController>();
	}

	void Update()
	{
		if (!enableSpawner)
		{
			return;
		}
		if (isEndlessMode || player.killedCats < catLimit)
		{
			if (lastSpawnTime + cooldown < Time.time)
			{
				Spawn(catPrefab);
				lastSpawnTime = Time.time;
			}
		}
		else if (!bossSpawned)
		{
			Spawn(bossPrefab);
			bossSpawned = true;
		}
	}

	void Spawn(GameObject prefab)
	{
		var spawned = Instantiate(prefab);
		var RNG = Random.insideUnitCircle * spawnRadius;
		spawned.transform.position = transform.position + new Vector3(RNG.x, 0, RNG.y);
	}
}
