/*
 * Drives the example's scenes through the Game helpers and checks what the scripts leave on
 * screen, on scene objects and in PlayerPrefs. Each test starts a scene, mostly Level through
 * Game.Level. It then feeds input with Scenes.Play and moves time on with Scenes.Run. It reads
 * results back by the names the scenes give their objects, such as CapcityText and
 * PlayerHealthText, spelled as the scenes spell them. Timings in the tests count from one second
 * into the level, where Game.Level leaves off.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is static, as the engine's: one scene, one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes and reads what the scripts show.</summary>
static class Game
{
	/// <summary>
	/// One frame's time. Press and one-frame fire last exactly this long, so the input counts as a
	/// single press or a single shot.
	/// </summary>
	public const float Frame = Scenes.FrameTime;

	/// <summary>
	/// Clearing PlayerPrefs keeps a best score from an earlier test out of the score checks. diff
	/// and endless go straight to Scenes.Start, and the one second run before the lookup is where
	/// every level test begins.
	/// </summary>
	public static PlayerController Level(float diff = 1f, bool endless = false)
	{
		PlayerPrefs.DeleteAll();
		Scenes.Start("Level", diff, endless);
		Scenes.Run(1);
		return Find<PlayerController>();
	}

	/// <summary>
	/// Finds by type alone, so it only suits objects with a single live instance.
	/// </summary>
	public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	/// <summary>
	/// Looks up a GameObject by name; if none has that name, GetComponent is called on null and
	/// throws.
	/// </summary>
	public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
	public static string Text(string name) => Find<TextMeshProUGUI>(name).text;
	/// <summary>
	/// Counts live objects by exact name, so shots and hit effects are counted by the names the
	/// scenes give them, for example PlasmaHit.
	/// </summary>
	public static int Count(string name) => Engine.Live().Count(g => g.name == name);
	/// <summary>
	/// The EnemyController sits on a child named Turret under a parent named Turret plus the
	/// suffix, for example Turret1a.
	/// </summary>
	public static EnemyController Turret(string name) => GameObject.Find("Turret" + name).transform.Find("Turret").GetComponent<EnemyController>();
	public static void Press(KeyCode key) => Scenes.Play(() => Input.keysDown.Add(key), Frame);
	public static void Fire(float seconds) => Scenes.Play(() => Input.leftButton = true, seconds);
	/// <summary>
	/// Switches first, so the one-frame shot leaves from the newly picked weapon.
	/// </summary>
	public static void Shoot(KeyCode weapon) { Press(weapon); Fire(Frame); }

	/// <summary>The main menu comes that many seconds later, and not before.</summary>
	public static void MenuAfter(float seconds)
	{
		// Checks both sides of the switch, 0.1 s apart: still in Level just before the time and in
		// MainMenu just after it, so a switch too early or too late fails.
		Scenes.Run(seconds - 0.1f);
		Assert.Equal("Level", Engine.sceneName);
		Scenes.Run(0.2f);
		Assert.Equal("MainMenu", Engine.sceneName);
	}
	public static void Forward(float seconds) => Scenes.Play(() => Input.axes["Vertical"] = 1, seconds);
}

/// <summary>One test for each job the game offers, through the scripts as the example's scenes join them.</summary>
public class JobTests
{
	[Fact]
	public void MoveAndLookFollowTheAxesAtTheSensitivity()
	{
		var player = Game.Level();
		Game.Forward(1);
		Assert.InRange(player.transform.position.z, 3.5f, 5f);
		// Sensitivity 1 + 8 x 0.5 = 5: Mouse X -18 turns 90 degrees left.
		Scenes.Play(() => Input.axes["Mouse X"] = -18, Game.Frame);
		// After the 90-degree turn left, forward is world -x, so the same one-second hold now
		// lowers x by more than 3.5 instead of raising z.
		var before = player.transform.position;
		Game.Forward(1);
		Assert.True(player.transform.position.x < before.x - 3.5f);
		// At sensitivity 5, Mouse Y 30 would pitch 150 degrees, so a forward.y of exactly 1 means
		// the pitch stops at straight up.
		Scenes.Play(() => Input.axes["Mouse Y"] = 30, Game.Frame);
		Assert.Equal(1f, Camera.main.transform.forward.y, 3);
	}

	[Fact]
	public void FireShootsOncePerCooldownTowardTheCamerasForward()
	{
		Game.Level();
		Game.Fire(1);
		// A 0.3 s cooldown gives 4 shots in a second.
		Assert.Equal("26/30", Game.Text("CapcityText"));
		// The first live shot moves at 40 along z, the camera's starting facing.
		var shot = Engine.Live().First(g => g.name == "PlasmaShot").GetComponent<Rigidbody>();
		Assert.Equal(40f, shot.velocity.z, 3);
		Assert.True(Game.Find<AudioSource>("PlasmaRifle").isPlaying);
	}

	[Fact]
	public void ReloadRefillsAfterReloadTimeWithNoShotMeanwhile()
	{
		Game.Level();
		Game.Fire(Game.Frame);
		Game.Press(KeyCode.R);
		// Halfway through: a fill between 0.4 and 0.6 after 0.75 s puts the reload at about 1.5 s.
		Scenes.Run(0.75f);
		Assert.InRange(Game.Find<Image>("WeaponSlot1").fillAmount, 0.4f, 0.6f);
		// Firing during the reload must not shoot, so the count stays at 29.
		Game.Fire(0.3f);
		Assert.Equal("29/30", Game.Text("CapcityText"));
		// 0.75 + 0.3 + 0.6 = 1.65 s passes the end of the reload, so the magazine is full and the
		// slot image is filled.
		Scenes.Run(0.6f);
		Assert.Equal("30/30", Game.Text("CapcityText"));
		Assert.InRange(Game.Find<Image>("WeaponSlot1").fillAmount, 0.99f, 1.02f);
	}

	[Fact]
	public void NumberKeysPickTheOnlyActiveWeapon()
	{
		var player = Game.Level();
		Game.Press(KeyCode.Alpha3);
		Assert.Equal(new[] { false, false, true, false }, player.weapons.Select(w => w.activeSelf));
		// The capacity text shows the newly picked weapon one frame later.
		Scenes.Run(Game.Frame);
		Assert.Equal("6/6", Game.Text("CapcityText"));
	}

	[Fact]
	public void BeamStartsDamageOverTimeOnItsTarget()
	{
		var player = Game.Level();
		// The player starts 10 units up z, within reach of Turret1a.
		player.transform.position = new Vector3(0, 1, 10);
		Game.Shoot(KeyCode.Alpha4);
		Scenes.Run(1);
		var turret = Game.Turret("1a");
		// Health starts at 100 at difficulty 1, and the whole damage over time of 45 ends at 55.
		// One second in, it must sit somewhere between.
		Assert.InRange(turret.health, 56f, 99f);
		Assert.Equal(1, Game.Count("BeamHit"));
		Scenes.Run(3);
		// 15 damage a second for 3 s.
		Assert.Equal(55f, turret.health, 0);
	}

	[Fact]
	public void EnemyTurretsTurnFireAndAreDisabledAtZero()
	{
		// Difficulty 2 doubles turret health from 100 to 200.
		var player = Game.Level(diff: 2);
		var turret = Game.Turret("1a");
		Scenes.Run(3.5f);
		Assert.Equal(200f, turret.health);
		// 3.5 s of turret fire take the player from 100 to 93.
		Assert.Equal("Heath: 93", Game.Text("PlayerHealthText"));
		// A forward.z of -1 shows the turret turned to face back along -z toward the player.
		Assert.Equal(-1f, turret.transform.forward.z, 2);
		Game.Fire(0.5f);
		Scenes.Run(0.5f);
		// The health bar named Image shows health as a fraction of the 200 maximum.
		Assert.Equal(turret.health / 200f, Game.Find<Image>("Image").fillAmount);
		Game.Fire(3.5f);
		Scenes.Run(2);
		Assert.True(turret.isDisabled);
		// Plasma goes on to the turret behind the generator too.
		Assert.Equal(2, Game.Count("TurretDisabled"));
		// Disabled turrets stop firing: player health is unchanged over five more seconds.
		float health = player.health;
		Scenes.Run(5);
		Assert.Equal(health, player.health);
	}

	[Fact]
	public void ShieldStopsSingleShotsUntilEverySourceTurretIsDisabled()
	{
		var player = Game.Level();
		// From z 20 the green shot is stopped by the shield: Generator1 keeps its full 200 and a
		// single GreenHit appears.
		player.transform.position = new Vector3(0, 1, 20);
		Game.Shoot(KeyCode.Alpha3);
		Scenes.Run(0.5f);
		Assert.Equal(200f, Game.Find<ShieldProcessor>("Generator1").health);
		Assert.Equal(1, Game.Count("GreenHit"));
		var shield = Game.Find<Shield>("Shield");
		var turning = shield.transform.rotation;
		// Disabling one of the two source turrets leaves the shield up: it stays silent and keeps
		// turning.
		Game.Turret("1a").GotHit(100);
		Scenes.Run(1);
		Assert.False(shield.GetComponent<AudioSource>().isPlaying);
		Assert.NotEqual(turning.y, shield.transform.rotation.y);
		// With Turret1b down too, the shield plays its sound and is destroyed within 0.6 s.
		// Unity's == null is true for a destroyed object.
		Game.Turret("1b").GotHit(100);
		Scenes.Run(0.1f);
		Assert.True(shield.GetComponent<AudioSource>().isPlaying);
		Assert.True(shield != null);
		Scenes.Run(0.5f);
		Assert.True(shield == null);
	}

	[Fact]
	public void RestoredGeneratorTurnsItsTurretsOnTheCatsAndSpawnsPowerups()
	{
		var player = Game.Level(diff: 2);
		var generator = Game.Find<ShieldProcessor>("Generator1");
		// Difficulty 2 doubles generator health from 200 to 400.
		Assert.Equal(400f, generator.health);
		// At 20 damage a plasma shot and one shot per 0.3 s, 6.2 s give 21 shots and 420 damage,
		// enough for 400.
		Game.Fire(6.2f);
		Scenes.Run(1);
		Assert.Equal("Restored", generator.GetComponent<MeshRenderer>().material.name);
		// The objective line counts restored generators out of four.
		Assert.EndsWith("1/4", Game.Text("ObjectiveShieldGenerator"));
		var turret = Game.Turret("1a");
		Assert.False(turret.isEnemy);
		// A turret of a restored generator ignores hits: after 500 it is still enabled and reads
		// 100.
		turret.GotHit(500);
		Scenes.Run(Game.Frame);
		Assert.False(turret.isDisabled);
		Assert.Equal(100f, turret.health);
		var powerup = Game.Find<Powerup>();
		Assert.True(Vector3.Distance(powerup.transform.position, generator.transform.position) <= 31);

		// The player is moved away, so the cat placed at z 5 is hurt only by the friendly turrets,
		// down to 20 in 2.5 s.
		player.transform.position = new Vector3(0, 1, -40);
		var cat = Object.Instantiate(Game.Find<CatSpawner>().catPrefab).GetComponent<CatLogic>();
		cat.transform.position = new Vector3(0, 1, 5);
		Scenes.Run(2.5f);
		Assert.Equal(20f, cat.health);
	}

	[Fact]
	public void PowerupBobsAndHealsTheOneWhoTouchesIt()
	{
		var player = Game.Level();
		// Clear of where the powerup may spawn, so it is picked up only when the test says.
		player.transform.position = new Vector3(20, 1, -20);
		Game.Find<ShieldProcessor>("Generator1").GotHit(200);
		Scenes.Run(Game.Frame * 2);
		var powerup = Game.Find<Powerup>();
		float height = powerup.transform.position.y;
		Scenes.Run(0.5f);
		// Over half a second the powerup bobs down by about half a unit.
		Assert.Equal(height - 0.5f, powerup.transform.position.y, 1);
		// From 100, the hit leaves 70, and the pickup heals 15 to 85 and removes the powerup.
		player.GotHit(30);
		player.transform.position = powerup.transform.position;
		Scenes.Run(0.1f);
		Assert.Equal(85f, player.health);
		Assert.True(powerup == null);
	}

	[Fact]
	public void CatsComeAfterTheCountdownHurtOnContactAndCountWhenShot()
	{
		var player = Game.Level(diff: 1.5f);
		// One second in, 14 s remain, so cats come at 15 s. The 15.1 s run passes that point.
		Assert.Equal("Quantum cats escaping in 14.00 second", Game.Text("Countdown"));
		player.transform.position = new Vector3(-10, 1, -15);
		Scenes.Run(15.1f);
		Assert.Equal("Quantum cats left: 5", Game.Text("Countdown"));
		var cat = Game.Find<CatLogic>();
		float distance = Vector3.Distance(cat.transform.position, player.transform.position);
		Scenes.Run(0.5f);
		// The cat closes at 3 units a second: 1.5 in 0.5 s.
		Assert.Equal(distance - 1.5f, Vector3.Distance(cat.transform.position, player.transform.position), 1);
		// The cat reaches the player and is gone within eight seconds. Each contact costs 12, and
		// a cat that goes this way is not counted as killed.
		Scenes.Run(8);
		Assert.True(cat == null);
		Assert.True(player.health < 100 && (100 - player.health) % 12 == 0);
		Assert.Equal(0f, player.killedCats);

		cat = Game.Find<CatLogic>();
		// A cat placed four units ahead is hit by one lightning shot, counts as killed and lowers
		// the cats left to 4.
		cat.transform.position = player.transform.position + new Vector3(0, 0.5f, 4);
		Game.Shoot(KeyCode.Alpha2);
		Scenes.Run(0.3f);
		Assert.Equal(1f, player.killedCats);
		Assert.Equal("Quantum cats left: 4", Game.Text("Countdown"));
	}

	[Fact]
	public void BossComesAtTheCatLimitHurtsOnceASecondAndIsKnockedBack()
	{
		var player = Game.Level();
		player.transform.position = new Vector3(-10, 1, -15);
		// Five kills meet the cat limit, so the boss comes when the countdown ends.
		player.killedCats = 5;
		Scenes.Run(15.2f);
		var boss = Game.Find<BossCatLogic>();
		// A hit of 150 leaves a half-full bar, so the boss's maximum here is 300.
		boss.GotHit(150);
		Scenes.Run(Game.Frame);
		Assert.Equal(1f, GameObject.Find("BossHealthBackground").transform.localScale.x);
		Assert.Equal(0.5f, Game.Find<Image>("BossHealtBar").fillAmount);
		// Waits up to 900 frames for the first contact; the loop stops as soon as health drops.
		for (int i = 0; i < 900 && player.health == 100; i++)
		{
			Scenes.Run(Game.Frame);
		}
		Assert.Equal(75f, player.health);
		float pushed = Vector3.Distance(boss.transform.position, player.transform.position);
		Assert.True(pushed > 4);
		Scenes.Run(0.1f);
		// Knocked back once, it runs at the player again.
		Assert.True(Vector3.Distance(boss.transform.position, player.transform.position) < pushed);
		// Back in contact within a second of the last hit, the boss does no damage.
		boss.transform.position = player.transform.position;
		Scenes.Run(0.5f);
		Assert.Equal(75f, player.health);
		// 0.1 + 0.5 + 0.6 = 1.2 s since the first hit, so the next contact costs another 25.
		boss.transform.position = new Vector3(50, 1, 50);
		Scenes.Run(0.6f);
		boss.transform.position = player.transform.position;
		Scenes.Run(Game.Frame * 2);
		Assert.Equal(50f, player.health);

		boss.GotHit(1000);
		Scenes.Run(1.6f);
		Assert.StartsWith("Congratulations!", Game.Text("LostText"));
	}

	[Fact]
	public void DeathShowsTheScoreAndTheGeneratorTimeThenTheMenu()
	{
		var player = Game.Level(diff: 2);
		player.killedCats = 3;
		foreach (var generator in Object.FindObjectsOfType<ShieldProcessor>())
		{
			generator.GotHit(1000);
		}
		Scenes.Run(1);
		player.GotHit(200);
		Scenes.Run(1.6f);
		// A loss scores kills times difficulty, 3 × 2 = 6. All generators are restored about one
		// second into the level, so the time reads 1.0 and some hundredths.
		Assert.Matches(@"^You lost\.\.\. \nFinal score: 6\nYou enabled all four shield generator in: 1\.0\d seconds$", Game.Text("LostText"));
		// PlayerPrefs was cleared at the start, so this first score is stored as the best.
		Assert.Equal(6f, PlayerPrefs.GetFloat("Cats"));
		Assert.Equal(1f, Game.Find<Image>("LostScene").color.a, 1);
		Game.MenuAfter(3);
	}

	[Fact]
	public void VictoryScoresKillsPlusAHundredTimesDifficultyThenTheMenu()
	{
		var player = Game.Level(diff: 1.5f);
		player.killedCats = 2;
		player.Victory();
		Scenes.Run(1.6f);
		Assert.Equal("Congratulations!\nYou successfully stopped the Quantum Supremeowcy!\nScore: 153", Game.Text("LostText"));
		Assert.Equal(153f, PlayerPrefs.GetFloat("Cats"));
		Game.MenuAfter(5);
	}

	[Fact]
	public void ControlsLockTheCursorMuteAndLeave()
	{
		Game.Level();
		Assert.False(Cursor.visible);
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
		// On input the level takes the cursor back: after R it is locked and hidden again.
		Game.Press(KeyCode.R);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.False(Cursor.visible);
		// M toggles the listener volume between 0 and 1.
		Game.Press(KeyCode.M);
		Assert.Equal(0f, AudioListener.volume);
		Game.Press(KeyCode.M);
		Assert.Equal(1f, AudioListener.volume);
		Game.Press(KeyCode.Backspace);
		Assert.Equal("MainMenu", Engine.sceneName);
	}

	[Fact]
	public void TutorialScreenLeadsToATutorialWithOnlyTheWeapons()
	{
		Scenes.Start("TutorialScreen");
		Game.Press(KeyCode.Escape);
		Assert.Equal("TutorialScene", Engine.sceneName);
		var player = Game.Find<PlayerController>();
		Game.Forward(1);
		Game.Fire(Game.Frame);
		Assert.Equal("29/30", Game.Text("CapcityText"));
		Assert.True(player.transform.position.z > 4);
		Game.Press(KeyCode.Alpha2);
		// Two frames of lightning fire give one shot, so its cooldown is longer than a frame. The
		// reload then refills within 2.1 s.
		Game.Fire(Game.Frame * 2);
		Game.Press(KeyCode.R);
		Assert.Equal("11/12", Game.Text("CapcityText"));
		Scenes.Run(2.1f);
		Assert.Equal("12/12", Game.Text("CapcityText"));
		// The tutorial has no cat countdown and no boss health bar.
		Assert.Null(GameObject.Find("Countdown"));
		Assert.Null(GameObject.Find("BossHealtBar"));
	}
}
