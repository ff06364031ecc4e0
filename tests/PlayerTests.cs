/*
 * Each test starts from the level that Play's constructor has loaded and run for 20 frames, with
 * the player cube's gravity off. It then drives keys and the mouse through Host and checks the
 * player's rigidbody velocity, PlayerMove's fields and the textures and colours of the aim
 * GUITextures. Dispose then fails the test if any script logged an error.
 */
using UnityEngine;
using System.Linq;
using Xunit;

public class PlayerTests : Play {

	/// <summary>
	/// Reads and writes the player's rigidbody velocity, so a test can set a starting speed just
	/// before a frame.
	/// </summary>
	Vector3 Velocity { get { return player.rigidbody.velocity; } set { player.rigidbody.velocity = value; } }

	[Fact]
	public void BoostAddsSpeedAlongTheViewOnceEveryTwoSecondsAndHoldsTheCapOff () {
		Host.Frame(KeyCode.D);
		Assert.Equal(1200f, Vector3.Dot(Velocity, Camera.main.transform.forward), 1);
		// With D held for 55 more frames there is no second boost, so the speed stays at 1200.
		Host.Frames(55, KeyCode.D);
		Assert.Equal(1200f, Velocity.magnitude, 1);
		Host.Frames(10);
		// Without D the speed must fall below 972, which is 1200 times 0.9 twice.
		Assert.True(Velocity.magnitude < 1200f * 0.9f * 0.9f);
	}

	[Fact]
	public void WalkPushesOnlyWithABlockJustBelow () {
		Host.Frame(KeyCode.W);
		Assert.Equal(Vector3.zero, Velocity);
		// The block is a unit box scaled to 20 by 4 by 20 and placed 12 below, so it spans 14 to
		// 10 units under the player.
		Block(player.transform.position + new Vector3(0, -12, 0), new Vector3(20, 4, 20));
		Host.Frame(KeyCode.W);
		Assert.Equal(50f, Vector3.Dot(Velocity, player.transform.forward), 2);
	}

	[Fact]
	public void SpaceDivesAndClimbsBrakesOrGlidesByThePitch () {
		// Looking up 30 degrees, level, then down 50 degrees.
		float[] mouseY = { 12.5f, -12.5f, -20.8333f };
		// The dive comes first, so the brake also lifts a little: 200 along (0, -10, 50).
		float brake = 200f * 10f / new Vector3(0, -10, 50).magnitude / 60f;
		// brake is 2000 / 50.99 / 60 ≈ 0.654, so the expected y velocities are about -2.68, -6.667
		// and -16.01.
		float[] lift = { -10f + brake + 6.667f, -10f + 3.333f, -10f + brake - 6.667f };
		for (int i = 0; i < 3; i++) {
			Host.Mouse(0, mouseY[i]);
			Host.Frame();
			// Each pitch is set by the mouse frame before, and the speed is reset to 50 forward,
			// so every Space frame starts from the same velocity.
			Velocity = new Vector3(0, 0, 50);
			Host.Frame(KeyCode.Space);
			Assert.Equal(lift[i], Velocity.y, 2);
		}
		Assert.Equal("player2", player.renderer.material.name);
	}

	[Fact]
	public void VZoomsInAndBack () {
		MouseOrbit orbit = Get<MouseOrbit>("MainCamera");
		Host.Frame(KeyCode.V);
		Assert.Equal(10f, Camera.main.fieldOfView);
		Assert.Equal(25f, orbit.xSpeed);
		Host.Frame();
		Host.Frame(KeyCode.V);
		Assert.Equal(75f, Camera.main.fieldOfView);
		Assert.Equal(250f, orbit.xSpeed);
		Assert.Equal(120f, orbit.ySpeed);
	}

	[Fact]
	public void KeysChooseLasersOrRocketsAndTheReticle () {
		GUITexture reticle = Get<GUITexture>("AimReticle");
		Host.Frame(KeyCode.Alpha2);
		// Alpha2 selects weapon slot 4 with the third texture, and Alpha1 selects slot 3 with the
		// first.
		Assert.Equal(4, playerMove.weaponCurrent);
		Assert.Same(playerMove.myTextures[2], reticle.texture);
		Host.Frame(KeyCode.Alpha1);
		Assert.Equal(3, playerMove.weaponCurrent);
		Assert.Same(playerMove.myTextures[0], reticle.texture);
	}

	static int PlayerLasers () {
		// Bolts whose ignoreId is -1 are counted as the player's, which keeps out the other
		// SphereLaser objects in the level.
		return All<SphereLaser>().Count(l => l.ignoreId == -1);
	}

	[Fact]
	public void LasersFireTwoBoltsASecondWhileAmmoLasts () {
		Host.Frame(KeyCode.Mouse0);
		Assert.Equal(2, PlayerLasers());
		Assert.Equal(99, playerMove.weaponAmmoCount[3]);
		// A further 50 frames fire nothing more. By 65 frames a second pair has gone out and ammo
		// is at 98.
		Host.Frames(50, KeyCode.Mouse0);
		Assert.Equal(99, playerMove.weaponAmmoCount[3]);
		Host.Frames(15, KeyCode.Mouse0);
		Assert.Equal(98, playerMove.weaponAmmoCount[3]);
		Assert.Equal(4, PlayerLasers());
		// With the slot's ammo at 0, holding fire for 70 frames adds no bolts.
		playerMove.weaponAmmoCount[3] = 0;
		Host.Frames(70, KeyCode.Mouse0);
		Assert.Equal(0, playerMove.weaponAmmoCount[3]);
		Assert.Equal(4, PlayerLasers());
	}

	[Fact]
	public void RocketsLockAShipAtTheCentreAndTheChaserHitsItFor60 () {
		ScriptShip ship = GameObject.FindGameObjectsWithTag("Ship")[0].GetComponent<ScriptShip>();
		// The ship is disabled so that it stays 200 units straight ahead while it is locked and
		// hit.
		ship.enabled = false;
		ship.transform.position = Ahead(200);
		Host.Frame(KeyCode.Alpha2);
		Assert.Equal(ship.shipId, Field(playerMove, "lockShipId"));
		Host.Frame(KeyCode.Mouse0);
		Assert.Equal(9, playerMove.weaponAmmoCount[4]);
		ScriptChaser chaser = All<ScriptChaser>().Single();
		Assert.Equal(ship.shipId, chaser.targetId);
		Host.Frames(60);
		Assert.True(chaser == null);
		Assert.Equal(40f, ship.shield);
		Assert.Equal(60, game.score);
	}

	[Fact]
	public void PistolHurtsAnEnemyInRangeAndMarksTheKillButNotOutOfRange () {
		// The pistol is chosen before Start, as the inspector would, and the round keeps it.
		Level.Start();
		GameObject.Find("PlayerCube").rigidbody.useGravity = false;
		Get<PlayerMove>("MainCamera").weaponCurrent = 1;
		Host.Frames(20);
		Assert.Equal(1, Get<PlayerMove>("MainCamera").weaponCurrent);
		// Enemies stay within z 600, so the view turns from the field's end to the side.
		Host.Mouse(18, 0);
		Host.Frame();
		// The enemy is made kinematic so that it holds its place. Its health is set after a frame,
		// so the test starts from a known 100.
		SphereEnemy far = Spawn("SphereEnemy", Ahead(400)).GetComponent<SphereEnemy>();
		far.rigidbody.isKinematic = true;
		Host.Frame();
		far.health = 100;
		Host.Frame(KeyCode.Mouse0);
		Assert.Equal(100, far.health);
		Assert.Equal(new Color(1, 1, 1, 0.9f).ToString(), Get<GUITexture>("AimFeedback").color.ToString());
		Object.DestroyImmediate(far.gameObject);
		SphereEnemy near = Spawn("SphereEnemy", Ahead(100)).GetComponent<SphereEnemy>();
		near.rigidbody.isKinematic = true;
		Host.Frames(10);
		near.health = 100;
		Host.Frame(KeyCode.Mouse0);
		Assert.Equal(50, near.health);
		Assert.Equal(0.17f, Get<GUITexture>("AimFeedback").color.g, 3);
		// The enemy takes 50 per shot, so it is down to 0 within the 10 shots the loop allows.
		for (int i = 0; i < 10 && near.health > 0; i++) Host.Frame(KeyCode.Mouse0);
		Assert.Equal(0, near.health);
		Assert.Equal(new Color(1, 0.17f, 0.1f, 0.9f).ToString(), Get<GUITexture>("AimKill").color.ToString());
	}

	[Fact]
	public void GrapplePullsTowardABlockInReachUntilReleased () {
		// At 1500 the block is out of reach, so E leaves grapplePos at zero.
		Block(Ahead(1500), new Vector3(50, 50, 50));
		Host.Frame(KeyCode.E);
		Assert.Equal(Vector3.zero, playerMove.grapplePos);
		Assert.Equal(new Color(1, 1, 1, 0.9f).ToString(), Get<GUITexture>("AimFeedback").color.ToString());
		Host.Frame();
		// The 50-unit block is centred 300 ahead, so its near face is 25 closer, at 275.
		Vector3 face = Ahead(275);
		Block(Ahead(300), new Vector3(50, 50, 50));
		Host.Frame(KeyCode.E);
		Assert.Equal(face, playerMove.grapplePos);
		LineRenderer line = GameObject.Find("GrappleLine").GetComponentInChildren<LineRenderer>();
		Assert.True(line.enabled && Get<MeshRenderer>("SphereGrapple").enabled);
		// After 31 frames of holding E, the line is off and the player is moving toward the face
		// at more than 200.
		Host.Frames(31, KeyCode.E);
		Assert.False(line.enabled);
		Assert.True(Vector3.Dot(Velocity, (face - player.transform.position).normalized) > 200f);
		Host.Frame();
		Assert.Equal(Vector3.zero, playerMove.grapplePos);
		Assert.False(Get<MeshRenderer>("SphereGrapple").enabled);
	}

	[Fact]
	public void BodyStaysInTheArena () {
		player.transform.position = new Vector3(2000, 2000, 2000);
		Host.Frame();
		// One frame clamps each axis on its own: x to ±899, y from -10 to 900, and z from -6998 to
		// 798.
		Assert.Equal(new Vector3(899, 900, 798), player.transform.position);
		player.transform.position = new Vector3(-2000, -50, -8000);
		Host.Frame();
		Assert.Equal(new Vector3(-899, -10, -6998), player.transform.position);
	}

	[Fact]
	public void CrashShowsThePlaneEffectBlastsEnemiesAndDamagesShips () {
		PlayerCubeMove body = player.GetComponent<PlayerCubeMove>();
		SphereEnemy enemy = Spawn("SphereEnemy", player.transform.position + new Vector3(100, 0, 0)).GetComponent<SphereEnemy>();
		enemy.health = 300;
		// A crash above 200 units/s searches past 500, where the falloff would turn negative.
		SphereEnemy far = Spawn("SphereEnemy", player.transform.position + new Vector3(700, 0, 0)).GetComponent<SphereEnemy>();
		far.health = 300;
		// Held still, so that no enemy of the level dies of the blasts and scores.
		foreach (SphereEnemy other in All<SphereEnemy>()) other.enabled = false;
		Block(player.transform.position, new Vector3(20, 20, 20));
		// lastVel is set so that one frame against the block counts as a crash at 300. That gives
		// a 45-sized plane effect and 104 damage at 100 units, and pushes the enemy away along x.
		body.lastVel = new Vector3(0, 0, 300);
		Host.Frame();
		Assert.Equal(45f, GameObject.Find("PlaneFX").GetComponent<PlaneFX>().fxSize);
		Assert.True(Get<MeshRenderer>("PlaneFX").enabled);
		Assert.Equal((300 - 104, 300), (enemy.health, far.health));
		Assert.True(enemy.rigidbody.velocity.x > 50f);
		ScriptShip ship = GameObject.FindGameObjectsWithTag("Ship")[0].GetComponent<ScriptShip>();
		ship.enabled = false;
		ship.transform.position = player.transform.position;
		// The slower crash at 100, with the ship on the player's spot, takes 25 from its shield
		// and adds 25 to the score.
		body.lastVel = new Vector3(0, 0, 100);
		Host.Frame();
		Assert.Equal(75f, ship.shield);
		Assert.Equal(25, game.score);
	}

	[Fact]
	public void PickupLightsDim () {
		Light kick = GameObject.FindGameObjectsWithTag("LightKick")[0].light;
		Light hats = GameObject.FindGameObjectsWithTag("LightHats")[0].light;
		// Both lights start at 1, so one frame dims the kick light to 0.7 and the hats light to
		// 0.93.
		kick.intensity = hats.intensity = 1f;
		Host.Frame();
		Assert.Equal(0.7f, kick.intensity, 3);
		Assert.Equal(0.93f, hats.intensity, 3);
	}
}
