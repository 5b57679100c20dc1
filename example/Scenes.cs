// The host's part, as the engine's editor and player would do it: stores the main menu's options, builds
// the scenes from the real classes of src/ with their inspector values, and runs frames with input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public static class Scenes
{
	public const float FrameTime = 1f / 60f;
	static readonly HashSet<string> prefabNames = new HashSet<string>();

	/// <summary>Stores the options as the main menu does, then loads the first scene.</summary>
	public static void Start(string scene = "Level", float diff = 1f, bool endless = false, float sensitivity = 0.5f)
	{
		// Makes numbers that the scripts format into HUD texts use a dot, whatever the machine's
		// locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Each Start, as each test makes, begins at time 0.
		Time.time = 0;
		PlayerPrefs.SetFloat("Diff", diff);
		PlayerPrefs.SetInt("Endless", endless ? 1 : 0);
		PlayerPrefs.SetFloat("MouseSensitivity", sensitivity);
		// The order gives the build indices: SceneManager.LoadScene(0) loads MainMenu, and 1 loads
		// Level.
		Engine.scenesInBuild = new[] { "MainMenu", "Level", "TutorialScreen", "TutorialScene" };
		Engine.buildScene = Build;
		Engine.LoadScene(scene);
	}

	/// <summary>Runs frames for that many seconds of game time, or until the main menu is loaded.</summary>
	public static void Run(float seconds)
	{
		// Always at least one frame, even for zero or negative seconds; 1 s gives 60 frames and
		// 0.75 s gives 45. Stops early once the main menu is loaded.
		for (int i = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i > 0 && Engine.sceneName != "MainMenu"; i--)
		{
			Engine.Frame(FrameTime);
		}
	}

	/// <summary>Holds what press sets for that many seconds, then lets go of all input.</summary>
	public static void Play(Action press, float seconds)
	{
		// Set once and held through every frame of the span. A key stays in keysDown, so
		// GetKeyDown sees it on each frame; key presses therefore run one frame.
		press();
		Run(seconds);
		// Clearing everything here means the next command starts with nothing pressed.
		Input.keysDown.Clear();
		Input.axes.Clear();
		Input.leftButton = false;
		Input.mouseScrollDelta = new Vector2(0, 0);
	}

	/// <summary>What a player would see: HUD texts, image fills, where the player is and what was spawned.</summary>
	public static string Screen()
	{
		var live = Engine.Live();
		var lines = new List<string> { $"[{Engine.sceneName} t={Time.time:0.00}]" };
		lines.AddRange(live.Select(g => g.GetComponent<TextMeshProUGUI>()).Where(t => t != null).Select(t => $"  {t.name}: {t.text.Replace("\n", " ")}"));
		// An image under any object with x scale 0 counts as hidden, as the boss bar is until its
		// background is scaled up.
		var images = live.Select(g => g.GetComponent<Image>()).Where(i => i != null && !Hidden(i.transform)).ToList();
		// A name that occurs more than once gets its root's name, as in "Turret1a/Image 1.00" or
		// "Generator2/HealthBar 1.00".
		lines.Add("  images: " + string.Join(", ", images.Select(i =>
			(images.Count(o => o.name == i.name) > 1 ? Root(i.transform).name + "/" : "") + $"{i.name} {i.fillAmount:0.00}")));
		var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
		if (player != null)
		{
			lines.Add($"  player {player.transform.position}");
		}
		// Only top-level objects with a prefab's name count as spawned, grouped as in "PlasmaShot
		// 4".
		var spawned = live.Where(g => g.transform.parent == null && prefabNames.Contains(g.name)).GroupBy(g => g.name);
		lines.Add("  spawned: " + string.Join(", ", spawned.Select(g => $"{g.Key} {g.Count()}")));
		return string.Join("\n", lines);
	}

	static bool Hidden(Transform t) => t != null && (t.localScale.x == 0 || Hidden(t.parent));
	static Transform Root(Transform t) => t.parent == null ? t : Root(t.parent);

	static void Build(string name)
	{
		if (name == "Level")
		{
			Level();
		}
		else if (name == "TutorialScreen")
		{
			new GameObject("TutorialScreen").AddComponent<TutorialScreen>();
		}
		else if (name == "TutorialScene")
		{
			Player(true);
		}
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		var made = new GameObject(name);
		// The parent is set first because its setter keeps the world position; the local position
		// set after it is then taken relative to the parent.
		made.transform.parent = parent;
		made.transform.localPosition = localPosition;
		return made;
	}

	static T Add<T>(GameObject target, Action<T> setup) where T : Component, new()
	{
		var added = target.AddComponent<T>();
		setup(added);
		return added;
	}

	static void Sphere(GameObject target, float radius, bool trigger) =>
		Add<Collider>(target, c => { c.radius = radius; c.isTrigger = trigger; });

	static Material Material(string name) => new Material { name = name };

	/// <summary>Kept out of the scene until instantiated; a trigger sphere when it has a radius.</summary>
	static GameObject Prefab(string name, float radius = 0f)
	{
		var prefab = Make(name, null, Vector3.zero);
		if (radius > 0)
		{
			Sphere(prefab, radius, true);
		}
		Engine.Prefab(prefab);
		// Lets Screen list this prefab's clones under "spawned".
		prefabNames.Add(name);
		return prefab;
	}

	static GameObject Shot<T>(string name, Action<T> setup) where T : Component, new()
	{
		var shot = Prefab(name, 0.2f);
		shot.AddComponent<Rigidbody>();
		Add(shot, setup);
		return shot;
	}

	static GameObject Weapon<T>(Transform camera, int slot, Action<T> setup) where T : Component, new()
	{
		var weapon = Make(typeof(T).Name, camera, new Vector3(0.3f, -0.2f, 0.5f));
		weapon.AddComponent<AudioSource>();
		Add(weapon, setup);
		// The weapon's spawn point, one unit ahead of the camera and named by slot.
		Make("ProjectileSpawnPosition" + slot, camera, Vector3.forward);
		return weapon;
	}

	/// <summary>The player with its camera, four weapons and the HUD; the tutorial's has no countdown, objective, health or boss bar.</summary>
	static void Player(bool tutorial)
	{
		var hud = Make("HUD", null, Vector3.zero).transform;
		// The tests find these objects by these exact names ("CapcityText", "BossHealtBar"), so
		// keep the spellings.
		var texts = tutorial ? new[] { "CapcityText" } : new[] { "Countdown", "ObjectiveShieldGenerator", "PlayerHealthText", "CapcityText", "LostText" };
		foreach (var text in texts)
		{
			Make(text, hud, Vector3.zero).AddComponent<TextMeshProUGUI>();
		}
		for (int slot = 1; slot <= 4; slot++)
		{
			Make("WeaponSlot" + slot, hud, Vector3.zero).AddComponent<Image>();
		}
		if (!tutorial)
		{
			// Starts fully transparent; a loss brings its alpha to 1.
			Add<Image>(Make("LostScene", hud, Vector3.zero), i => i.color = new Color(0, 0, 0, 0));
			var background = Make("BossHealthBackground", hud, Vector3.zero);
			background.AddComponent<Image>();
			// Scale 0 hides the boss bar and its fill in Screen until the boss appears.
			background.transform.localScale = Vector3.zero;
			Make("BossHealtBar", background.transform, Vector3.zero).AddComponent<Image>();
		}

		var player = Make("Player", null, new Vector3(0, 1, 0));
		Sphere(player, 0.5f, false);
		// Kinematic, so the physics step does not move the player by velocity.
		var body = Add<Rigidbody>(player, b => b.isKinematic = true);
		var camera = Make("Camera", player.transform, new Vector3(0, 0.5f, 0)).transform;
		camera.gameObject.AddComponent<Camera>();
		var volume = player.AddComponent<Volume>();
		volume.profile.components.Add(new MotionBlur());
		volume.profile.components.Add(new Vignette());
		Add<PlayerController>(player, p =>
		{
			p.speed = 5;
			p.cameraTransform = camera;
			p.rigidBody = body;
			p.maxHealth = p.health = 100;
			p.pps = volume;
			p.seconds = 15;
			p.isTutorial = tutorial;
			p.weapons = new List<GameObject>
			{
				Weapon<PlasmaRifle>(camera, 1, w =>
				{
					w.cooldown = 0.3f; w.capacity = 30; w.reloadTime = 1.5f; w.damage = 20;
					w.projectile = Shot<PlasmaRifleProjectile>("PlasmaShot", s => { s.speed = 40; s.timeToLive = 2; s.hitPrefab = Prefab("PlasmaHit"); });
				}),
				Weapon<LightningGun>(camera, 2, w =>
				{
					w.cooldown = 0.5f; w.capacity = 12; w.reloadTime = 2; w.damage = 35;
					w.projectile = Shot<LightningGunProjectile>("LightningShot", s => { s.speed = 30; s.timeToLive = 2; s.hitPrefab = Prefab("LightningHit"); });
				}),
				Weapon<GreenWeapon>(camera, 3, w =>
				{
					w.cooldown = 0.8f; w.capacity = 6; w.reloadTime = 2.5f; w.damage = 60;
					w.projectile = Shot<GreenWeaponProjectile>("GreenShot", s => { s.speed = 25; s.timeToLive = 3; s.hitPrefab = Prefab("GreenHit"); });
				}),
				Weapon<BeamGun>(camera, 4, w =>
				{
					w.cooldown = 1; w.capacity = 5; w.reloadTime = 3; w.damage = 15;
					w.projectile = Shot<BeamGunProjectile>("BeamShot", s => { s.speed = 30; s.timeToLive = 2; s.dotTime = 3; s.hitPrefab = Prefab("BeamHit"); });
				}),
			};
		});
	}

	/// <summary>The player, four generators each behind a shield held by two turrets (the first generator's front turret ahead of the player, in its range), and the cat spawner to the left.</summary>
	static void Level()
	{
		Player(false);
		var powerup = Prefab("Powerup", 0.75f);
		var blue = Material("Blue");
		powerup.AddComponent<MeshRenderer>().material = blue;
		Add<Powerup>(powerup, p => { p.blue = blue; p.purple = Material("Purple"); p.green = Material("Green"); p.yellow = Material("Yellow"); p.destroyOnPickup = true; });
		var turretShot = Shot<TurretProjectileController>("TurretShot", s => { s.speed = 15; s.timeToLive = 3; });
		var disabled = Prefab("TurretDisabled");
		// Generator 1 at z 30 gets turrets at z 15 and 45. The first is 15 from the player's
		// start, inside the turret range of 25.
		var places = new[] { new Vector3(0, 1, 30), new Vector3(80, 1, 30), new Vector3(-80, 1, 30), new Vector3(0, 1, -80) };
		for (int i = 0; i < places.Length; i++)
		{
			Generator(i + 1, places[i], powerup, turretShot, disabled);
		}
		Add<CatSpawner>(Make("CatSpawner", null, new Vector3(-25, 1, 0)), s =>
		{
			s.catLimit = 5;
			s.cooldown = 3;
			s.spawnRadius = 5;
			s.catPrefab = Prefab("Cat", 0.5f);
			Add<CatLogic>(s.catPrefab, c => { c.health = 30; c.speed = 3; });
			s.bossPrefab = Prefab("Boss", 1.5f);
			Add<BossCatLogic>(s.bossPrefab, b => { b.health = 300; b.speed = 4; });
		});
	}

	static void Generator(int number, Vector3 place, GameObject powerup, GameObject turretShot, GameObject disabled)
	{
		var generator = Make("Generator" + number, null, place);
		Sphere(generator, 1.5f, false);
		generator.AddComponent<MeshRenderer>().material = Material("Broken");
		Make("HealthBar", Make("Canvas", generator.transform, Vector3.up * 2).transform, Vector3.zero).AddComponent<Image>();
		var shield = Make("Shield", generator.transform, Vector3.zero);
		Sphere(shield, 4, false);
		shield.AddComponent<AudioSource>();
		var turrets = new List<EnemyController>
		{
			Turret(number + "a", place + new Vector3(0, 0, -15), turretShot, disabled),
			Turret(number + "b", place + new Vector3(0, 0, 15), turretShot, disabled),
		};
		Add<Shield>(shield, s => s.source = turrets.Select(t => t.gameObject).ToList());
		Add<ShieldProcessor>(generator, g =>
		{
			g.health = 200;
			g.shield = shield;
			g.goodMaterial = Material("Restored");
			g.turrets = turrets;
			g.powerupPrefab = powerup;
		});
	}

	/// <summary>A turret under a parent that holds its health bar; its gun fires from the muzzle.</summary>
	static EnemyController Turret(string name, Vector3 place, GameObject turretShot, GameObject disabled)
	{
		var root = Make("Turret" + name, null, place).transform;
		Make("Image", Make("Canvas", root, Vector3.up * 2).transform, Vector3.zero).AddComponent<Image>();
		// The tests reach the EnemyController through the child named "Turret" under "Turret1a"
		// and the like.
		var turret = Make("Turret", root, Vector3.zero);
		Sphere(turret, 1, false);
		var gun = Make("Gun", turret.transform, Vector3.zero);
		gun.AddComponent<AudioSource>();
		var muzzle = Make("Muzzle", gun.transform, new Vector3(0, 0, 1.5f));
		Add<TurretGunController>(gun, g => { g.projectilePrefab = turretShot; g.projectileSpawnPlace = muzzle; g.cooldown = 2; });
		// Yaw 90 starts the turret facing +x, not toward the player.
		turret.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
		return Add<EnemyController>(turret, e => { e.health = 100; e.range = 25; e.disabledPrefab = disabled; });
	}
}
