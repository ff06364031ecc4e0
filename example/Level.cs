using UnityEngine;
using System;

/// <summary>
/// The host's part of the level: the objects the scripts look up by name, the prefabs they load,
/// and blank placeholders for the art. No scene file and no art.
/// </summary>
public static class Level {

	static readonly string[] clips = {
		"1_bass", "1_beat", "1_synth", "afire1", "afire2", "afire3", "afire4", "alien_drive", "beep1",
		"bigexplosion", "boom", "charge_jump", "charge_up", "collision", "doopickup", "fire_pistol",
		"fire_sniper", "flyer_pickup", "grapple1", "grapple2", "heavy_die", "note5", "pistol_click",
		"rocket_explode", "rocket_launch", "round_over", "soldier_die"
	};

	// Resets the stand-in, registers the prefabs and art, and builds the level.
	public static void Start () {
		Host.Reset();
		foreach (string clip in clips) Host.Register("Audio/" + clip, new AudioClip { name = clip });
		Host.Register("rockWall4_diffuse", new Texture2D { name = "rockWall4_diffuse" });
		RegisterPrefabs();
		Host.LoadLevel(Build);
		// Kept over LoadLevel by its own Awake, so it belongs to a scene loaded once.
		Make("KongregateAPI", null, typeof(KongregateAPI));
	}

	static GameObject Make (string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	static T[] Blank<T> (string name, int count) where T : UnityEngine.Object, new() {
		T[] art = new T[count];
		for (int i = 0; i < count; i++) art[i] = new T { name = name + (i + 1) };
		return art;
	}

	static void Body (GameObject go, bool gravity, bool kinematic) {
		go.rigidbody.useGravity = gravity;
		go.rigidbody.isKinematic = kinematic;
	}

	static void Build () {
		GameObject gameManager = Make("GameManager", null, typeof(GameManager), typeof(ScriptReloadGameManager), typeof(AudioSource));

		GameObject player = Make("PlayerCube", null, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(PlayerCubeMove),
			typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
		player.tag = "Player";
		player.layer = 2;
		player.transform.position = new Vector3(0, 500, 600);
		player.transform.localScale = new Vector3(5, 5, 5);
		player.renderer.sharedMaterials = Blank<Material>("player", 1);

		GameObject camera = Make("MainCamera", player.transform, typeof(Camera), typeof(Rigidbody), typeof(PlayerMove), typeof(MouseOrbit),
			typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
		camera.tag = "MainCamera";
		camera.layer = 2;
		camera.GetComponent<Camera>().fieldOfView = 75;
		Body(camera, false, true);
		camera.GetComponent<PlayerMove>().myMats = Blank<Material>("player", 2);
		camera.GetComponent<PlayerMove>().myTextures = Blank<Texture2D>("aim", 3);
		camera.GetComponent<MouseOrbit>().target = player.transform;

		Make("GUITextScore", null, typeof(GUIText), typeof(ScriptReloadGuiTextScore));
		Make("GUITextMessage", null, typeof(GUIText), typeof(ScriptReloadGuiTextMessage));
		Make("DirectionalLight1", null, typeof(Light), typeof(ScriptReloadDirectionalLight1));
		Make("DirectionalLight2", null, typeof(Light), typeof(ScriptReloadDirectionalLight2));
		Make("DirectionalLight3", null, typeof(Light), typeof(ScriptReloadDirectionalLight3));
		Make("AimReticle", null, typeof(GUITexture), typeof(ScriptReloadAimReticle)).guiTexture.texture = camera.GetComponent<PlayerMove>().myTextures[0];
		Make("AimFeedback", null, typeof(GUITexture), typeof(ScriptReloadAimFeedback)).guiTexture.texture = new Texture2D { name = "aim_feedback" };
		Make("AimKill", null, typeof(GUITexture), typeof(ScriptReloadAimKill)).guiTexture.texture = new Texture2D { name = "aim_kill" };
		Make("SphereGrapple", null, typeof(MeshRenderer), typeof(ScriptReloadSphereGrapple)).renderer.enabled = false;
		Make("Line", Make("GrappleLine", null).transform, typeof(LineRenderer)).renderer.enabled = false;
		Make("PlaneFX", null, typeof(PlaneFX), typeof(MeshRenderer), typeof(ScriptReloadPlaneFX)).renderer.enabled = false;
		Make("PublicShip", null, typeof(PublicShip));
		Make("CreateShape", null, typeof(CreateShape));

		GameObject music = Make("GameMusic", null, typeof(GameMusic), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
		music.GetComponent<GameMusic>().sounds = new float[3];
		for (int i = 0; i < 3; i++) {
			GameObject sphere = Make("SphereMusic" + (i + 1), music.transform, typeof(SphereMusic), typeof(SphereCollider), typeof(AudioSource));
			sphere.GetComponent<SphereMusic>().sphereId = i;
			sphere.collider.isTrigger = true;
			sphere.transform.position = new Vector3(-400 + 400 * i, 300, -1000 - 2000 * i);
			sphere.transform.localScale = new Vector3(60, 60, 60);
		}

		GameObject ground = Make("Ground", null, typeof(BoxCollider));
		ground.tag = "Terrain";
		ground.transform.position = new Vector3(0, -210, -3100);
		ground.transform.localScale = new Vector3(2000, 20, 7800);
	}

	static void RegisterPrefabs () {
		GameObject cube = Make("CubePickup", null, typeof(PickupCube), typeof(Rigidbody), typeof(BoxCollider));
		cube.transform.localScale = new Vector3(10, 10, 10);
		Make("Sphere", cube.transform, typeof(MeshRenderer));
		Make("Light", cube.transform, typeof(Light));
		Host.Register("CubePickup", cube);

		GameObject ship = Make("SphereShip", null, typeof(ScriptShip), typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(TrailRenderer));
		ship.tag = "Ship";
		Body(ship, false, false);
		Make("SphereShield", ship.transform, typeof(MeshRenderer));
		foreach (string model in new[] { "omega_fighter", "omega_fighter_2", "omega_fighter_3", "SciFi_Fighter_AK5", "SciFi_Fighter_AK5_2", "SciFi_Fighter_AK5_3" })
			Make(model, ship.transform).SetActive(false);
		Host.Register("SphereShip", ship);

		GameObject enemy = Make("SphereEnemy", null, typeof(SphereEnemy), typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource));
		enemy.tag = "Enemy";
		Body(enemy, false, false);
		enemy.GetComponent<SphereEnemy>().myMats = Blank<Material>("enemy", 9);
		Make("Plane", enemy.transform, typeof(MeshRenderer));
		Make("SphereDead", enemy.transform, typeof(MeshRenderer));
		Make("Light", enemy.transform, typeof(Light));
		Host.Register("SphereEnemy", enemy);

		GameObject laser = Make("SphereLaser", null, typeof(SphereLaser), typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(TrailRenderer));
		laser.tag = "Laser";
		Body(laser, false, false);
		Make("GreenTrail", laser.transform, typeof(TrailRenderer)).renderer.enabled = false;
		Host.Register("SphereLaser", laser);

		GameObject chaser = Make("SphereChaser", null, typeof(ScriptChaser), typeof(Rigidbody), typeof(SphereCollider));
		chaser.tag = "Rocket";
		chaser.transform.localScale = new Vector3(5, 5, 5);
		Body(chaser, false, false);
		Make("missile", chaser.transform, typeof(MeshRenderer));
		Host.Register("SphereChaser", chaser);

		GameObject explode = Make("Explode1", null, typeof(ScriptExplode1), typeof(Light), typeof(AudioSource));
		for (int i = 1; i <= 3; i++) Make("Sphere" + i, explode.transform, typeof(Rigidbody), typeof(MeshRenderer));
		Make("Particle System", explode.transform).SetActive(false);
		Host.Register("Explode1", explode);

		GameObject blast = Make("explosion", null, typeof(MakeExplosion), typeof(SphereCollider), typeof(Rigidbody));
		blast.collider.isTrigger = true;
		blast.transform.localScale = new Vector3(10, 10, 10);
		Body(blast, false, true);
		Host.Register("explosion", blast);

		foreach (string name in new[] { "LightKick", "LightSnare", "LightHats" }) {
			GameObject pickup = Make(name, null, typeof(PickupAmmo), typeof(Light), typeof(AudioSource), typeof(SphereCollider), typeof(MeshRenderer));
			pickup.tag = name;
			pickup.collider.isTrigger = true;
			pickup.transform.localScale = new Vector3(10, 10, 10);
			pickup.GetComponent<PickupAmmo>().myMats = Blank<Material>(name, 4);
			Host.Register(name, pickup);
		}
	}
}
