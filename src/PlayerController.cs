/*
 * Runs the first-person player: mouse look, keyboard movement, weapon choice and firing through
 * IWeapon, health, timed powerups, HUD text and the match flow. Update does its per-frame work
 * only until isDying is set, by death or by Victory. Each frame it advances timers, starts the
 * CatSpawner after the countdown and updates objective texts, then calls Move, Shoot, Reload and
 * RefreshCapacityText before checking for death. Move only computes a smoothed velocity, which
 * FixedUpdate applies to the Rigidbody. Scores are multiplied by difficulty and stored under Cats
 * only when higher than the saved value.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Volume = UnityEngine.Rendering.Volume;

public class PlayerController : MonoBehaviour
{
	public float speed, sensitivityX, sensitivityY;
	public Transform cameraTransform;
	public Rigidbody rigidBody;
	public float maxHealth, health;
	public List<GameObject> weapons;
	public Volume pps;
	public float difficulty = 1f;

	private MotionBlur blur;
	private Vignette vignette;
	private GameObject currentWeapon;
	private TextMeshProUGUI escapeCountdown;
	private Image bossHealthBackground;
	private Image bossHealth;

	public GameObject bulletPrefab;
	private float countup;
	/// <summary>
	/// Length of the pre-spawn countdown in seconds; countup is compared against it.
	/// </summary>
	public int seconds;
	/// <summary>
	/// Used as the score; it is multiplied by difficulty when the game ends.
	/// </summary>
	public float killedCats;

	public int shieldsFixed;
	private float floatTimeToActivateShields;
	private float verticalRotation;
	private Vector3 moveAmount, smoothMoveVelocity;
	private bool isDying, invurnable;
	public bool isTutorial;
	private bool isSilence;
	/// <summary>
	/// Remaining seconds of speed boost; pickups add to it and Update counts it down to zero.
	/// </summary>
	private float speedBoostLength;
	private bool isEndlessMode;
	/// <summary>
	/// Unbounded index that scrolling moves up or down; it is reduced modulo 4 when a weapon is
	/// picked.
	/// </summary>
	private int currentWeaponId;

	/// <summary>
	/// A cat touching the player deals 8 × difficulty and is destroyed. The boss deals 25 ×
	/// difficulty and is told to knock back, and further boss hits are ignored for 1 s.
	/// </summary>
	private void OnTriggerEnter(Collider other)
    {
		if (other.GetComponent<CatLogic>() != null)
		{
			GotHit(8 * PlayerPrefs.GetFloat("Diff"));
			Destroy(other.gameObject);
		}
		else if (other.GetComponent<BossCatLogic>() != null)
        {
			if (!invurnable)
			{
				invurnable = true;
				GotHit(25 * PlayerPrefs.GetFloat("Diff"));
				other.GetComponent<BossCatLogic>().knockback = true;
				StartCoroutine(Invurnability(other));
			}
		}
	}

	IEnumerator Invurnability(Collider boss)
    {
		yield return new WaitForSeconds(1f);
		invurnable = false;
	}

	/// <summary>
	/// Negative damage heals. Overhealing raises maxHealth by 1 and caps health there, e.g. max
	/// 100, health 95 and a heal of 15 gives 110, so max and health both become 101.
	/// </summary>
	public void GotHit(float damage)
	{
		health -= damage;
		if (health > maxHealth)
		{
			maxHealth += 1f;
			health = maxHealth;
		}
	}

	// Start is called before the first frame update
	void Start()
	{
		if (!isTutorial)
        {
			bossHealthBackground = GameObject.Find("BossHealthBackground").GetComponent<Image>();
			bossHealth = GameObject.Find("BossHealtBar").GetComponent<Image>();
		}
		isEndlessMode = (PlayerPrefs.GetInt("Endless") == 1);
		difficulty = PlayerPrefs.GetFloat("Diff");
		float sensitivity = PlayerPrefs.GetFloat("MouseSensitivity");
		// Turns the stored sensitivity into a multiplier for both axes, e.g. a stored 0.5 gives 1
		// + 4 = 5.
		float sensitivityValue = 1 + (sensitivity * 8);
		sensitivityY = sensitivityX = sensitivityValue;

		countup = 0;
		if (!isTutorial)
		{
			escapeCountdown = GameObject.Find("Countdown").GetComponent<TextMeshProUGUI>();
		}
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		pps.profile.TryGet(out blur);
		pps.profile.TryGet(out vignette);

		// Weapon 0 starts active and the rest are hidden, so weapons needs at least four entries.
		currentWeapon = weapons[0];
		weapons[1].SetActive(false);
		weapons[2].SetActive(false);
		weapons[3].SetActive(false);
	}

	/// <summary>
	/// Fades the LostScene image to opaque black over 1.5 s and shows the score, plus the repair
	/// time if all four shields were fixed. It then returns to MainMenu after 3 s.
	/// </summary>
	IEnumerator Dying()
    {
		float t = 0f;
		float limit = 1.5f;
		GameObject background = GameObject.Find("LostScene");

		while (t < limit)
        {
			background.GetComponent<Image>().color = new Color(0f, 0f, 0f, t / limit);
			yield return null;
			t += Time.deltaTime;
		}

		limit = 3f;
		var losstext = GameObject.Find("LostText").GetComponent<TextMeshProUGUI>();
		losstext.text = "You lost... \n" +
			"Final score: " + killedCats.ToString();
		if (shieldsFixed == 4)
		{
			losstext.text += "\nYou enabled all four shield generator in: " + floatTimeToActivateShields.ToString("0.00") + " seconds";
		}
		yield return new WaitForSeconds(limit);
		SceneManager.LoadScene("MainMenu");
	}

	/// <summary>
	/// Setting isDying first stops Update, so the player can neither act nor trigger death handling
	/// during the victory screen.
	/// </summary>
	public void Victory()
    {
		isDying = true;
		StartCoroutine(VictoryRutine());
    }

	IEnumerator VictoryRutine()
    {
		float t = 0f;
		float limit = 1.5f;
		GameObject background = GameObject.Find("LostScene");

		while (t < limit)
		{
			background.GetComponent<Image>().color = new Color(0f, 0f, 0f, t / limit);
			yield return null;
			t += Time.deltaTime;
		}

		var scores = 0;
		// Victory adds a 100-point bonus before the difficulty multiplier, e.g. 20 kills at
		// difficulty 1.5 score (20 + 100) × 1.5 = 180.
		killedCats += 100;
		killedCats *= difficulty;
		if (PlayerPrefs.HasKey("Cats"))
		{
			scores = (int)PlayerPrefs.GetFloat("Cats");
		}
		if (killedCats > scores)
		{
			PlayerPrefs.SetFloat("Cats", killedCats);
			PlayerPrefs.Save();
		}

		var losstext = GameObject.Find("LostText").GetComponent<TextMeshProUGUI>();
		losstext.text = "Congratulations!\nYou successfully stopped the Quantum Supremeowcy!\nScore: " + killedCats.ToString();
		yield return new WaitForSeconds(5f);
		SceneManager.LoadScene("MainMenu");
	}

	/// <summary>
	/// Durations add up, so two 6 s pickups give 12 s of faster movement.
	/// </summary>
	public void AddSpeed(float time)
    {
		speedBoostLength += time;
	}

	public void AddDamageBoost(float time)
    {
		StartCoroutine(ApplyDamageBoost(time));
	}

	public void AddAttackSpeed(float time)
    {
		StartCoroutine(ApplyAttackSpeed(time));
	}

	/// <summary>
	/// Every weapon is boosted, not only the current one; each Add recomputes from the weapon's
	/// base value, so overlapping boosts do not compound.
	/// </summary>
	IEnumerator ApplyDamageBoost(float time)
    {
		foreach (GameObject obj in weapons)
        {
			obj.GetComponent<IWeapon>().AddDamageBoost();
		}
		yield return new WaitForSeconds(time);
		foreach (GameObject obj in weapons)
		{
			obj.GetComponent<IWeapon>().RemoveDamageBoost();
		}
	}

	IEnumerator ApplyAttackSpeed(float time)
	{
		foreach (GameObject obj in weapons)
		{
			obj.GetComponent<IWeapon>().AddAttackSpeed();
		}
		yield return new WaitForSeconds(time);
		foreach (GameObject obj in weapons)
		{
			obj.GetComponent<IWeapon>().RemoveAttackSpeed();
		}
	}

	// Update is called once per frame
	private void Update()
	{
		if (!isDying)
        {
			speedBoostLength -= Time.deltaTime;
			if (speedBoostLength < 0)
			{
				speedBoostLength = 0;
			}
			if (shieldsFixed != 4)
			{
				floatTimeToActivateShields += Time.deltaTime;
			}
			countup += Time.deltaTime;

			if (!isTutorial)
			{
				// Once the countdown passes, the spawner is enabled. After that the HUD shows
				// kills in endless mode; otherwise it shows the remaining cats, then the boss
				// health bar once the limit is reached and a boss exists.
				if (countup > seconds && !FindObjectOfType<CatSpawner>().enableSpawner)
				{
					FindObjectOfType<CatSpawner>().enableSpawner = true;
				}
				else if (FindObjectOfType<CatSpawner>().enableSpawner)
				{
					if (isEndlessMode)
					{
						escapeCountdown.text = "Quantum cats eliminated: " + killedCats;
					}
					else
					{
						var boss = FindObjectOfType<BossCatLogic>();
						var limit = FindObjectOfType<CatSpawner>().catLimit;
						if (killedCats < limit)
						{
							escapeCountdown.text = "Quantum cats left: " + (limit - killedCats);
						}
						else if (boss != null)
						{
							bossHealthBackground.transform.localScale = Vector3.one;
							bossHealth.fillAmount = boss.health / boss.maxHealth;
						}
					}
				}
				else
				{
					escapeCountdown.text = "Quantum cats escaping in " + (seconds - countup).ToString("0.00") + " second";
				}
			}
			
			if (!isTutorial)
			{
				GameObject.Find("ObjectiveShieldGenerator").GetComponent<TextMeshProUGUI>().text = "- Restore the shield generators by shooting at them " +
					shieldsFixed.ToString() + "/4";
			}
			Move();
			Shoot();
			Reload();
			RefreshCapacityText();

			// Death multiplies the score by difficulty, saves it if it beats the stored high score
			// and starts the fade-out; setting isDying keeps this from running twice.
			if (health <= 0)
			{
				isDying = true;
				int scores = 0;
				killedCats *= difficulty;
				if (PlayerPrefs.HasKey("Cats"))
				{
					scores = (int)PlayerPrefs.GetFloat("Cats");
				}
				if (killedCats > scores)
				{
					PlayerPrefs.SetFloat("Cats", killedCats);
					PlayerPrefs.Save();
				}
				StartCoroutine(Dying());
			}
			
			if (!isTutorial)
			{
				GameObject.Find("PlayerHealthText").GetComponent<TextMeshProUGUI>().text = "Heath: " + health;
			}

			// Keys 1 to 4 select a weapon directly, hide the other three and sync currentWeaponId
			// with the scroll index.
			if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				currentWeaponId = 0;
				currentWeapon = weapons[currentWeaponId];
				currentWeapon.SetActive(true);
				weapons[1].SetActive(false);
				weapons[2].SetActive(false);
				weapons[3].SetActive(false);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				currentWeaponId = 1;
				currentWeapon = weapons[currentWeaponId];
				currentWeapon.SetActive(true);
				weapons[0].SetActive(false);
				weapons[2].SetActive(false);
				weapons[3].SetActive(false);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha3))
			{
				currentWeaponId = 2;
				currentWeapon = weapons[currentWeaponId];
				currentWeapon.SetActive(true);
				weapons[0].SetActive(false);
				weapons[1].SetActive(false);
				weapons[3].SetActive(false);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha4))
			{
				currentWeaponId = 3;
				currentWeapon = weapons[currentWeaponId];
				currentWeapon.SetActive(true);
				weapons[0].SetActive(false);
				weapons[1].SetActive(false);
				weapons[2].SetActive(false);
			}

			if (Input.mouseScrollDelta.y > 0)
			{
				for (int i = 0; i <= 3; i++)
				{
					weapons[i].SetActive(false);
				}
				currentWeaponId++;
				// Scrolling up hides all four weapons and shows the next one, wrapping from 3 to
				// 0.
				currentWeapon = weapons[currentWeaponId % 4];
				currentWeapon.SetActive(true);
			}
			else if (Input.mouseScrollDelta.y < 0)
			{
				for (int i = 0; i <= 3; i++)
				{
					weapons[i].SetActive(false);
				}
				currentWeaponId--;
				// Adding 4 keeps the index non-negative, because C# % can return negative values:
				// an id of -1 gives (-1 + 4) % 4 = 3.
				currentWeapon = weapons[(currentWeaponId % 4 + 4) % 4];
				currentWeapon.SetActive(true);
			}

			if (Input.GetKeyDown(KeyCode.M))
			{
				if (!isSilence)
				{
					isSilence = true;
					AudioListener.volume = 0f;
				}
				else
				{
					isSilence = false;
					AudioListener.volume = 1f;
				}
			}

			if (Input.GetKeyDown(KeyCode.Backspace))
			{
				SceneManager.LoadScene(0);
			}

			// R also triggers a reload in Reload(); here it re-locks and hides the cursor.
			if (Input.GetKeyDown(KeyCode.R))
			{
				Cursor.visible = false;
				Cursor.lockState = CursorLockMode.Locked;
			}
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so at a 0.25 time scale the slowdown lasts 16 real seconds.
	/// </summary>
	IEnumerator Timestop()
    {
		Time.timeScale = 0.25f;
		yield return new WaitForSeconds(4f);
		Time.timeScale = 1;
	}

	private void Move()
	{
		transform.Rotate(Vector3.up * Input.GetAxis("Mouse X") * sensitivityX);
		verticalRotation += Input.GetAxis("Mouse Y") * sensitivityY;

		var limit = 90F;
		// Pitch is kept within ±90 degrees and applied to the camera, while yaw turns the whole
		// body.
		verticalRotation = Mathf.Clamp(verticalRotation, -limit, limit);
		cameraTransform.localEulerAngles = Vector3.left * verticalRotation;

		//Keyboarding for move
		float horizontalMove = Input.GetAxis("Horizontal");
		float verticalMove = Input.GetAxis("Vertical");
		// Input is in local space and 1.5 times faster while a speed boost remains; SmoothDamp
		// eases toward it over about 0.15 s.
		Vector3 moveDirection = new Vector3(horizontalMove, 0, verticalMove) * speed * (speedBoostLength > 0 ? 1.5f : 1f);
		moveAmount = Vector3.SmoothDamp(moveAmount, moveDirection, ref smoothMoveVelocity, 0.15f);   
	}

	/// <summary>
	/// Holding the left button fires if the weapon has rounds and starts a reload otherwise; the
	/// weapon's own cooldown limits the fire rate.
	/// </summary>
	private void Shoot()
    {
		if (Input.GetMouseButton(0))
        {
			var iweapon = currentWeapon.GetComponent<IWeapon>();
			if (iweapon.GetCurrentCapacity() > 0)
			{
				iweapon.Fire();
			}
			else
			{
				iweapon.Reload();
			}
		}
	}

	private void Reload()
	{
		if (Input.GetKeyDown(KeyCode.R))
		{
			currentWeapon.GetComponent<IWeapon>().Reload();
		}
	}

	private void RefreshCapacityText()
	{
		IWeapon iweapon = currentWeapon.GetComponent<IWeapon>();
		GameObject.Find("CapcityText").GetComponent<TextMeshProUGUI>().text = iweapon.GetCurrentCapacity().ToString() + "/" + iweapon.GetCapacity().ToString();
	}

	private void FixedUpdate()
	{
		// Converts the local move vector to world space and moves the Rigidbody by one physics
		// step's share.
		Vector3 localMove = transform.TransformDirection(moveAmount) * Time.fixedDeltaTime;
		rigidBody.MovePosition(rigidBody.position + localMove);
	}
}
