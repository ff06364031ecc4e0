/*
 * Checks the world the round builds and how its actors behave: block meshes and their spacing,
 * ammo pickups and glowing boxes, ship teams and sizes with wrapping, steering, targeting and
 * lasers, shield and health damage, explosions, a rocket built by hand, enemy types, targeting and
 * sprites, and music volume. Helpers move objects or overwrite private fields through reflection,
 * then advance a few frames and read the result. The fixed-step numbers in the asserts, such as
 * 0.5 shield per second over 10 frames, assume one frame is 1/60 s.
 */
using UnityEngine;
using System.Linq;
using Xunit;

public class WorldTests : Play {

	[Fact]
	public void ShapeMakes80MeshBlocksOnFreeSpotsWithSomeLightPickups () {
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		Assert.Equal(80, blocks.Length);
		foreach (GameObject block in blocks) {
			Mesh mesh = block.GetComponent<MeshFilter>().mesh;
			// Each cube has 4 vertices on each of its 6 faces (24) and 2 triangles of 3 indices on
			// each face (36), and the collider uses the same mesh.
			Assert.Equal(24, mesh.vertices.Length);
			Assert.Equal(36, mesh.triangles.Length);
			Assert.Same(mesh, block.GetComponent<MeshCollider>().sharedMesh);
			// Every block is at least 300 from the origin and from every other block.
			Assert.True(Vector3.Distance(block.transform.position, Vector3.zero) >= 300);
			Assert.All(blocks.Where(other => other != block), other => Assert.True(Vector3.Distance(block.transform.position, other.transform.position) >= 300));
		}
		PickupAmmo[] pickups = All<PickupAmmo>();
		Assert.InRange(pickups.Length, 8, 40);
		foreach (PickupAmmo pickup in pickups) {
			float y = pickup.transform.parent.position.y;
			// The tag follows the height of the pickup's parent: y 350 gives LightHats, 250 gives
			// LightSnare, 150 gives LightKick.
			Assert.Equal(y >= 300 ? "LightHats" : y >= 200 ? "LightSnare" : "LightKick", pickup.tag);
		}
	}

	/// <summary>
	/// Gives the first pickup a chosen ammo type and a count of 11, then moves the player onto it
	/// for one frame to trigger it.
	/// </summary>
	PickupAmmo TouchPickup (int ammoType) {
		PickupAmmo pickup = All<PickupAmmo>()[0];
		SetField(pickup, "ammoType", ammoType);
		SetField(pickup, "ammoCount", 11);
		player.transform.position = pickup.transform.position;
		Host.Frame();
		return pickup;
	}

	[Fact]
	public void LightPickupFillsItsAmmoUpToTheMaxThenGoes () {
		// 95 + 11 = 106 is capped at the maximum of 100.
		playerMove.weaponAmmoCount[3] = 95;
		PickupAmmo pickup = TouchPickup(3);
		Assert.Equal(100, playerMove.weaponAmmoCount[3]);
		Host.Frames(121);
		Assert.True(pickup == null);
	}

	[Fact]
	public void BlockPickupMakesThreeToFiveBlocks () {
		TouchPickup(4);
		// 80 blocks plus 3 to 5 new ones gives 83 to 85.
		Assert.InRange(GameObject.FindGameObjectsWithTag("Block").Length, 83, 85);
	}

	[Fact]
	public void GlowingBoxIsDrawnInRefillsAndScoresAndIsReplacedBelowTheGround () {
		GameObject[] cubes = Named("CubePickup(Clone)");
		Vector3 at = player.transform.position;
		// A box 100 ahead should be drawn toward the player, one 20 behind is collected at once,
		// and one below the ground is removed.
		cubes[0].transform.position = at + new Vector3(0, 0, 100);
		cubes[1].transform.position = at + new Vector3(0, 0, -20);
		cubes[2].transform.position = new Vector3(0, -5, 0);
		playerMove.weaponAmmoCount[3] = 40;
		Host.Frame();
		Assert.True(cubes[0].rigidbody.velocity.z < -5f);
		Assert.True(cubes[1] == null && cubes[2] == null);
		// Rockets go from their starting 10 to 13 and the laser from 40 to 52.
		Assert.Equal(13, playerMove.weaponAmmoCount[4]);
		Assert.Equal(52, playerMove.weaponAmmoCount[3]);
		// Points come only for ammo that was already full, not for a refill that fills it.
		Assert.Equal(0, game.score);
		// With rockets already at 13 the second box adds none and gives 50 points instead.
		cubes[3].transform.position = at + new Vector3(0, 0, -20);
		Host.Frame();
		Assert.Equal((13, 50), (playerMove.weaponAmmoCount[4], game.score));
		Host.Frame();
		// Boxes taken or removed are replaced, so the count is back at 10.
		Assert.Equal(10, Named("CubePickup(Clone)").Length);
	}

	static ScriptShip[] Ships () { return All<ScriptShip>(); }

	[Fact]
	public void ShipsTakeTeamSizeAndHealthByIdAndWrapAtTheEnds () {
		ScriptShip[] ships = Ships();
		Assert.Equal(Enumerable.Range(0, 18), ships.Select(s => s.shipId).OrderBy(id => id));
		foreach (ScriptShip ship in ships) {
			// Size comes from the id: ids 0-3 are 6, 4-9 are 4, the rest 2; id 5, for example, is
			// team 1 with 400 health and scale (40, 40, 80).
			int size = ship.shipId < 4 ? 6 : ship.shipId < 10 ? 4 : 2;
			Assert.Equal(ship.shipId % 2, ship.team);
			Assert.Equal(size == 6 ? 600 : size == 4 ? 400 : 100, ship.health);
			Assert.Equal(new Vector3(10 * size, 10 * size, 20 * size), ship.transform.localScale);
		}
		// A ship past either end reappears near the other end within one frame: z 850 ends near
		// -6975 and z -7050 near 780.
		ships[0].transform.position = new Vector3(0, 300, 850);
		ships[1].transform.position = new Vector3(0, 300, -7050);
		Host.Frame();
		Assert.InRange(ships[0].transform.position.z, -6990, -6960);
		Assert.InRange(ships[1].transform.position.z, 770, 790);
		// Ids from 18 up take a random size and still turn.
		ScriptShip late = Spawn("SphereShip", new Vector3(0, 300, -3000)).GetComponent<ScriptShip>();
		Host.Frames(10);
		Assert.Equal(18, late.shipId);
		Assert.True(Vector3.Angle(late.transform.forward, Vector3.forward) > 1f);
	}

	[Fact]
	public void ShipsNearTheCeilingOrAWallAreTurnedBackIn () {
		ScriptShip[] ships = Ships();
		ships[0].transform.position = new Vector3(0, 960, -3000);
		ships[1].transform.position = new Vector3(950, 300, -3000);
		foreach (ScriptShip ship in ships.Take(2)) {
			// Positive offsets and a late time offset mean the ships would keep climbing or
			// drifting outward unless steered back; after one frame each offset must be negative,
			// between -200 and 0.
			SetField(ship, "timeOffset", 1000f);
			SetField(ship, "xOffset", 55f);
			SetField(ship, "yOffset", 55f);
		}
		Host.Frame();
		Assert.InRange((float)Field(ships[0], "yOffset"), -200f, 0f);
		Assert.InRange((float)Field(ships[1], "xOffset"), -200f, 0f);
	}

	[Fact]
	public void ShipsShootTheNearestEnemyShipAndCountTheirDeathOnce () {
		// The teams start at the field's two ends; here they start within range.
		foreach (ScriptShip ship in Ships()) ship.transform.position = new Vector3(0, 300, ship.team == 0 ? 500 : -500);
		SphereLaser laser = null;
		// Lasers with ignoreId of 0 or more come from ships, since player shots use -1; the search
		// gives up after 420 frames.
		for (int i = 0; i < 420 && laser == null; i++) {
			Host.Frame();
			laser = All<SphereLaser>().FirstOrDefault(l => l.ignoreId >= 0);
		}
		ScriptShip shooter = Ships().Single(s => s.shipId == laser.ignoreId);
		GameObject target = (GameObject)Field(shooter, "targetShip");
		Assert.NotEqual(shooter.team, target.GetComponent<ScriptShip>().team);
		Assert.Equal(shooter.team, laser.team);
		Assert.Equal(Field(shooter, "shipSize"), laser.shipSize);
		// The laser carries the shooter's id, team and size and points within about 18 degrees of
		// the target.
		Assert.True(Vector3.Dot(laser.transform.forward, (target.transform.position - laser.transform.position).normalized) > 0.95f);

		int killed = game.shipsKilled;
		shooter.health = -1;
		// Two frames let the death be counted, and only once.
		Host.Frames(2);
		Assert.True(shooter == null);
		Assert.Equal(killed + 1, game.shipsKilled);
	}

	[Fact]
	public void ShipLaserHurtsByShooterSizeAndPassesItsOwnShipAndThePlayer () {
		ScriptShip ship = Ships()[0];
		// The ship is disabled so it stays where the lasers are placed.
		ship.enabled = false;
		ship.transform.position = new Vector3(0, 600, -3000);
		SphereLaser own = Spawn("SphereLaser", ship.transform.position).GetComponent<SphereLaser>();
		own.ignoreId = ship.shipId;
		SphereLaser playerShot = Spawn("SphereLaser", player.transform.position).GetComponent<SphereLaser>();
		playerShot.ignoreId = -1;
		Host.Frame();
		Assert.True(own && playerShot);
		Assert.Equal(100f, ship.shield);
		// A laser from another ship of size 4 takes 40 from the shield, 10 per size unit, and is
		// removed on hit, with no score since the player did not fire it.
		SphereLaser other = Spawn("SphereLaser", ship.transform.position).GetComponent<SphereLaser>();
		other.ignoreId = 99;
		other.shipSize = 4;
		Host.Frame();
		Assert.True(other == null);
		Assert.Equal(60f, ship.shield);
		Assert.Equal(0, game.score);
	}

	[Fact]
	public void DamageTakesTheShieldFirstThenHealthAtOrBelow20 () {
		PublicShip publicShip = Get<PublicShip>("PublicShip");
		ScriptShip ship = Ships()[0];
		ship.enabled = false;
		ScriptExplode1 effect = Spawn("Explode1", Vector3.zero).GetComponent<ScriptExplode1>();
		// 30 against a shield of 100 leaves 70 with health untouched, effect 2 and the glow set to
		// 70.
		publicShip.ApplyDamage(30, ship.gameObject, 3, effect.gameObject);
		Assert.Equal((70f, 600, 2, 70f, 0), (ship.shield, ship.health, effect.effect, ship.shieldGlow, game.score));
		ship.shield = 25;
		// From a shield of 25, 60 takes the shield to -35, and at 20 or below health also loses
		// the 60, giving 540 and effect 0.
		publicShip.ApplyDamage(60, ship.gameObject, 3, effect.gameObject);
		Assert.Equal((-35f, 540, 0), (ship.shield, ship.health, effect.effect));
		ship.health = 40;
		// With the shield at -35 only health takes the 50, going to -10, which gives the kill
		// effect 1 and 50 points because the source id is -1.
		publicShip.ApplyDamage(50, ship.gameObject, -1, effect.gameObject);
		Assert.Equal((-35f, -10, 1, 50), (ship.shield, ship.health, effect.effect, game.score));
	}

	[Fact]
	public void ExplosionShowsItsEffectByKindFadesAndGoes () {
		ScriptExplode1 shield = Spawn("Explode1", Vector3.zero).GetComponent<ScriptExplode1>();
		ScriptExplode1 kill = Spawn("Explode1", Vector3.one).GetComponent<ScriptExplode1>();
		// Effect 2 hides the sphere and particles and effect 1 shows them; the kill light has
		// faded to 0.96 after one frame.
		shield.effect = 2;
		kill.effect = 1;
		Host.Frame();
		Assert.Equal((false, false), (shield.transform.Find("Sphere1").gameObject.activeSelf, shield.transform.Find("Particle System").gameObject.activeSelf));
		Assert.Equal((true, true), (kill.transform.Find("Sphere1").gameObject.activeSelf, kill.transform.Find("Particle System").gameObject.activeSelf));
		Assert.Equal(0.96f, kill.light.intensity, 3);
		Host.Frames(60);
		Assert.True(shield == null && kill == null);
	}

	[Fact]
	public void PlacedRocketFliesExplodesOnceOnABlockAndItsBlastHurtsEnemies () {
		// The rocket is built from the components its script uses, its cylinder standing for the
		// body that is hidden on impact.
		GameObject rocket = new GameObject("Rocket");
		rocket.AddComponent<RocketExplode>();
		rocket.AddComponent<Rigidbody>().useGravity = false;
		rocket.AddComponent<Light>();
		rocket.AddComponent<AudioSource>();
		rocket.AddComponent<SphereCollider>().isTrigger = true;
		GameObject cylinder = new GameObject("Cylinder");
		cylinder.AddComponent<MeshRenderer>();
		cylinder.transform.parent = rocket.transform;
		rocket.transform.position = new Vector3(0, 800, 650);
		// Two blocks entered in the same step still make one explosion.
		Block(new Vector3(0, 800, 690), new Vector3(20, 20, 20));
		Block(new Vector3(5, 800, 690), new Vector3(20, 20, 20));
		SphereEnemy enemy = Spawn("SphereEnemy", new Vector3(30, 800, 680)).GetComponent<SphereEnemy>();
		enemy.enabled = false;
		enemy.health = 300;
		// After 10 frames the rocket is climbing in speed along z toward the blocks 40 ahead.
		Host.Frames(10);
		Assert.True(rocket.rigidbody.velocity.z > 20f);
		Assert.InRange(rocket.light.intensity, 0.1f, 5f);
		// Waits at most 60 frames for the impact to hide the body.
		for (int i = 0; i < 60 && cylinder.renderer.enabled; i++) Host.Frame();
		Host.Frame();
		Assert.False(cylinder.renderer.enabled);
		Assert.Equal((Color.red, 100f, Vector3.zero), (rocket.light.color, rocket.light.range, rocket.rigidbody.velocity));
		Host.Frames(75);
		Assert.Single(Named("explosion(Clone)"));
		// The enemy 30 to the side takes 120 blast damage, 300 to 180, and only one explosion
		// exists.
		Assert.Equal(180, enemy.health);
		Assert.True(rocket == null);
	}

	static SphereEnemy[] Enemies () { return All<SphereEnemy>(); }

	[Fact]
	public void EnemiesTakeTheirTypeFromTheirId () {
		SphereEnemy[] enemies = Enemies();
		Assert.Equal(19, enemies.Length);
		// Of the 19 enemies, 4 are Heavy (300 health, scale 15), 2 Fast (50, scale 3) and 13
		// Soldier (100, scale 5).
		Assert.Equal(4, enemies.Count(e => e.enemyType == EnemyType.Heavy && e.health == 300 && e.transform.localScale.x == 15));
		Assert.Equal(2, enemies.Count(e => e.enemyType == EnemyType.Fast && e.health == 50 && e.transform.localScale.x == 3));
		Assert.Equal(13, enemies.Count(e => e.enemyType == EnemyType.Soldier && e.health == 100 && e.transform.localScale.x == 5));
	}

	[Fact]
	public void EnemyHeadsForABlockAndItsDeathScoresOnce () {
		// One block is 200 away and one 40 away, so only the near one lies within the Soldier's
		// damage reach of 50.
		Block(new Vector3(0, 300, -200), new Vector3(20, 20, 20));
		GameObject near = Block(new Vector3(40, 300, 0), new Vector3(20, 20, 20));
		// Setting the next enemy id makes the spawned enemy a Soldier.
		game.enemyId = 1;
		SphereEnemy enemy = Spawn("SphereEnemy", new Vector3(0, 300, 0)).GetComponent<SphereEnemy>();
		Host.Frames(2);
		// A Soldier's damage tick darkens each block within 50 by 0.1.
		Assert.Equal(0.9f, near.renderer.material.color.r, 3);
		Assert.Equal(EnemyType.Soldier, enemy.enemyType);
		GameObject block = (GameObject)Field(enemy, "targetBlock");
		Assert.True(Vector3.Distance(block.transform.position, enemy.transform.position) < 500);
		// Its velocity points straight at a target block under 500 away.
		Assert.True(Vector3.Dot(enemy.rigidbody.velocity.normalized, (block.transform.position - enemy.transform.position).normalized) > 0.999f);
		int enemies = Enemies().Length;
		enemy.health = 0;
		Host.Frames(2);
		Assert.Equal(EnemyState.Dead, enemy.enemyState);
		Assert.Equal(10, game.score);
		// The dead one lingers while the round spawns its replacement.
		Assert.Equal(enemies + 1, Enemies().Length);
		Assert.NotEmpty(Named("Explode1(Clone)"));
		// 150 more frames add no second score, and the dead enemy is gone by then.
		Host.Frames(150);
		Assert.Equal(10, game.score);
		Assert.Equal(enemies, Enemies().Length);
	}

	[Fact]
	public void EnemyShowsItsSideFrontOrBackByHowItMovesAgainstThePlayersView () {
		game.enemyId = 1;
		SphereEnemy enemy = Spawn("SphereEnemy", new Vector3(0, 300, 0)).GetComponent<SphereEnemy>();
		Host.Frame();
		Renderer plane = enemy.transform.Find("Plane").renderer;
		Vector3[] moves = { Vector3.right, Vector3.forward, -Vector3.right, Vector3.back };
		// Moving right shows the side texture mirrored (scale -1) and moving left unmirrored;
		// forward and back show enemy2 and enemy3.
		string[] shown = { "enemy1 -1", "enemy2 1", "enemy1 1", "enemy3 1" };
		for (int i = 0; i < 4; i++) {
			enemy.rigidbody.velocity = moves[i] * 100;
			Host.Frame();
			Assert.Equal(shown[i], plane.material.name + " " + plane.material.mainTextureScale.x);
		}
	}

	[Fact]
	public void ShipShieldGlowFadesAndTheShieldRegenerates () {
		ScriptShip ship = Ships()[0];
		ship.shield = 50;
		ship.shieldGlow = 50;
		Host.Frames(10);
		// The glow falls by 1 per frame, 50 to 40 in 10 frames, and the shield sphere's alpha is
		// glow / 100 = 0.4.
		Assert.Equal(40f, ship.shieldGlow);
		Assert.Equal(0.4f, ship.transform.Find("SphereShield").renderer.material.color.a, 3);
		// The shield regains 0.5 per second: 10 frames add 10 * 0.5 / 60, about 0.083.
		Assert.Equal(50f + 10 * 0.5f / 60f, ship.shield, 3);
	}

	[Fact]
	public void MusicSphereSetsItsLoopVolumeFromThePlayersSpeedThenItDecays () {
		GameMusic music = Get<GameMusic>("GameMusic");
		player.transform.position = GameObject.Find("SphereMusic2").transform.position;
		player.rigidbody.velocity = new Vector3(0, 0, 50);
		Host.Frame();
		// A speed of 50 sets the loop to 0.5, less one decay step of 0.0001 in the same frame.
		Assert.Equal(0.5f - 0.0001f, music.sounds[1], 4);
		Host.Frames(99);
		// 99 more steps of 0.0001 bring 0.4999 down to 0.49, and the other loop stays at 0.
		Assert.Equal(0.49f, music.sounds[1], 4);
		Assert.Equal(0f, music.sounds[0]);
	}
}
