/*
 * Checks the weapon, health, score, powerup and spawn rules that the job tests build on, each from
 * a fresh Level start through the Game helpers. Tests set state straight on the scripts, such as
 * kills, positions, boosts and hits. They then move time on and read results by object name or
 * from the script fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests
{
	[Fact]
	public void ReloadStartsOnceAlsoFromAnEmptyWeaponAndGoesOnWhenSwitchedAway()
	{
		Game.Level();
		Game.Press(KeyCode.Alpha4);
		// Five shots a second apart empty the beam gun; holding on starts the reload.
		Game.Fire(4.5f);
		Assert.Equal("0/5", Game.Text("CapcityText"));
		// The reload started by holding fire on an empty gun is already filling. Pressing R must
		// not restart it, so the fill only grows.
		Scenes.Run(1.5f);
		float fill = Game.Find<Image>("WeaponSlot4").fillAmount;
		Game.Press(KeyCode.R);
		Scenes.Run(0.1f);
		Assert.True(Game.Find<Image>("WeaponSlot4").fillAmount > fill);
		// The reload goes on while another weapon is picked, and the beam gun is full on return.
		Game.Press(KeyCode.Alpha1);
		Scenes.Run(1.5f);
		Game.Press(KeyCode.Alpha4);
		Scenes.Run(Game.Frame);
		Assert.Equal("5/5", Game.Text("CapcityText"));
	}

	[Fact]
	public void ScrollStepsThroughTheSlotsWithWrapAround()
	{
		var player = Game.Level();
		// One step down from slot 0 wraps to the last slot, 3. Five steps up then walk 0, 1, 2, 3
		// and wrap back to 0.
		var slots = new[] { -1, 1, 1, 1, 1, 1 }.Select(step =>
		{
			Scenes.Play(() => Input.mouseScrollDelta = new Vector2(0, step), Game.Frame);
			return player.weapons.FindIndex(w => w.activeSelf);
		}).ToList();
		Assert.Equal(new[] { 3, 0, 1, 2, 3, 0 }, slots);
		Assert.Single(player.weapons, w => w.activeSelf);
	}

	[Fact]
	public void BoostsStartFromTheBaseAndTheFirstToEndRestoresIt()
	{
		var player = Game.Level();
		var green = player.weapons[2].GetComponent<GreenWeapon>();
		var beam = player.weapons[3].GetComponent<BeamGun>();
		// The first damage boost runs from 0 s, and the second and the attack speed boost from 4
		// s. Green damage of 300 means the second boost worked from the base 60 and did not stack
		// on the first. At 8.1 s the end of the first boost restores 60 while the second still
		// runs. At 12.1 s the beam cooldown is back at its base of 1.
		player.AddDamageBoost(8);
		Scenes.Run(4);
		player.AddDamageBoost(8);
		player.AddAttackSpeed(8);
		Assert.Equal(300f, green.damage);
		Assert.Equal(1f / 3, beam.cooldown, 3);
		Scenes.Run(4.1f);
		Assert.Equal(60f, green.damage);
		Scenes.Run(4);
		Assert.Equal(1f, beam.cooldown);
	}

	[Fact]
	public void HealingPastMaxHealthRaisesItByOne()
	{
		var player = Game.Level();
		// 100 − 20 + 15 = 95 stays under the maximum. Another 15 would give 110, but past the
		// maximum, health and maximum rise by one only, to 101.
		player.GotHit(20);
		player.GotHit(-15);
		Assert.Equal((95f, 100f), (player.health, player.maxHealth));
		player.GotHit(-15);
		Assert.Equal((101f, 101f), (player.health, player.maxHealth));
	}

	[Fact]
	public void ALowerScoreNeverReplacesTheBest()
	{
		// A loss scores 3 × 1 = 3 and a win 3 + 100 × 1 = 103. Both stay under the stored 500,
		// which is kept.
		foreach (bool won in new[] { false, true })
		{
			var player = Game.Level();
			PlayerPrefs.SetFloat("Cats", 500);
			player.killedCats = 3;
			if (won)
			{
				player.Victory();
			}
			else
			{
				player.GotHit(200);
			}
			Scenes.Run(1.6f);
			Assert.EndsWith(won ? "Score: 103" : "Final score: 3", Game.Text("LostText"));
			Assert.Equal(500f, PlayerPrefs.GetFloat("Cats"));
		}
	}

	[Fact]
	public void TheLastProjectileToHitAPowerupSetsItsLookAndEffect()
	{
		var player = Game.Level();
		var powerup = Object.Instantiate(Game.Find<ShieldProcessor>("Generator1").powerupPrefab).GetComponent<Powerup>();
		// Kept after pickup, so one powerup serves every weapon in turn.
		powerup.destroyOnPickup = false;
		var home = new Vector3(20, 1, -20);
		var effects = new (KeyCode key, string material, System.Func<bool> applied)[]
		{
			(KeyCode.Alpha2, "Purple", () =>
			{
				player.transform.position = home;
				Game.Forward(1);
				// Purple speeds the player: more than 5.5 units in a second, above the 3.5 to 5 of
				// normal speed.
				return player.transform.position.z > home.z + 5.5f;
			}),
			(KeyCode.Alpha3, "Green", () => player.weapons[2].GetComponent<GreenWeapon>().damage == 300),
			(KeyCode.Alpha4, "Yellow", () => player.weapons[3].GetComponent<BeamGun>().cooldown < 0.34f),
			(KeyCode.Alpha1, "Blue", () => player.health == 101),
		};
		foreach (var (key, material, applied) in effects)
		{
			player.transform.position = home;
			// Three units ahead at shot height, so each single shot hits the powerup.
			powerup.transform.position = home + new Vector3(0, 0.5f, 3);
			Game.Shoot(key);
			Scenes.Run(0.2f);
			Assert.Equal(material, powerup.GetComponent<MeshRenderer>().material.name);
			player.transform.position = powerup.transform.position;
			Scenes.Run(Game.Frame * 2);
			Assert.True(applied(), material);
		}
	}

	[Fact]
	public void PlasmaGoesThroughWhileLightningAndGreenStopAtTheFirstHit()
	{
		var player = Game.Level();
		player.transform.position = new Vector3(0, 1, 10);
		var (front, generator, back) = (Game.Turret("1a"), Game.Find<ShieldProcessor>("Generator1"), Game.Turret("1b"));
		// One plasma shot passes through all three targets, at 20 damage each.
		Game.Fire(Game.Frame);
		Scenes.Run(1.5f);
		Assert.Equal((80f, 180f, 80f), (front.health, generator.health, back.health));
		// The lightning and green shots each stop at the front turret: it falls from 80 to 0 while
		// the generator and back turret keep their health.
		foreach (var key in new[] { KeyCode.Alpha2, KeyCode.Alpha3 })
		{
			Game.Shoot(key);
			Scenes.Run(0.5f);
		}
		Assert.Equal((0f, 180f, 80f), (front.health, generator.health, back.health));
		Assert.Equal(0, Game.Count("LightningShot") + Game.Count("GreenShot"));
		// Plasma leaves an effect on the front turret, the shield, the generator and the back turret.
		Assert.Equal((4, 1, 1), (Game.Count("PlasmaHit"), Game.Count("LightningHit"), Game.Count("GreenHit")));
	}

	[Fact]
	public void EndlessModeCountsEliminatedCatsAndNeverBringsTheBoss()
	{
		var player = Game.Level(endless: true);
		player.transform.position = new Vector3(60, 1, -40);
		player.killedCats = 5;
		// In endless mode, five kills show as eliminated, cats keep coming and no boss appears.
		Scenes.Run(21);
		Assert.Equal("Quantum cats eliminated: 5", Game.Text("Countdown"));
		Assert.True(Game.Count("Cat") >= 2);
		Assert.Equal(0, Game.Count("Boss"));
	}
}
