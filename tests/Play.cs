using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's level; the scripts must throw nothing while it runs.
/// </summary>
public class Play : IDisposable {
	protected GameManager game;
	protected PlayerMove playerMove;
	protected GameObject player;

	// The player is held where the level puts it, so that no fall crashes it into a ship by chance
	// and it stays in front of what a test places.
	public Play () {
		Level.Start();
		player = GameObject.Find("PlayerCube");
		player.rigidbody.useGravity = false;
		Host.Frames(20);
		game = Get<GameManager>("GameManager");
		playerMove = Get<PlayerMove>("MainCamera");
	}

	public virtual void Dispose () { Assert.Empty(Host.errors); }

	protected static T Get<T> (string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	protected static GameObject[] Named (string name) {
		return All<Transform>().Select(t => t.gameObject).Where(go => go.name == name).ToArray();
	}

	protected static T[] All<T> () where T : Component {
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	protected static object Field (object script, string name) {
		return script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(script);
	}
	protected static void SetField (object script, string name, object value) {
		script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
	}

	// A point straight ahead of the camera.
	protected static Vector3 Ahead (float distance) {
		return Camera.main.transform.position + Camera.main.transform.forward * distance;
	}

	protected static GameObject Spawn (string prefab, Vector3 position) {
		return (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab), position, Quaternion.identity);
	}

	protected static GameObject Block (Vector3 position, Vector3 size) {
		GameObject block = new GameObject("TestBlock");
		block.tag = "Block";
		block.AddComponent<Rigidbody>().isKinematic = true;
		block.AddComponent<BoxCollider>();
		block.AddComponent<MeshRenderer>();
		block.transform.position = position;
		block.transform.localScale = size;
		return block;
	}

	// What the scripts said to the page while the frames ran.
	protected static string Page (int frames, params KeyCode[] keys) {
		TextWriter before = Console.Out;
		StringWriter page = new StringWriter();
		Console.SetOut(page);
		try { Host.Frames(frames, keys); } finally { Console.SetOut(before); }
		return page.ToString();
	}

	protected string Hud { get { return Get<GUIText>("GUITextScore").text; } }
	protected string Message { get { return Get<GUIText>("GUITextMessage").text; } }
}
