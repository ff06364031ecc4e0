using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// The host's part: builds the level, then reads one command a line from standard input and
/// prints the screen after each.
/// </summary>
public static class Program {

	public static void Main () {
		Level.Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string rest = line.Trim().Substring(words[0].Length).Trim();
			if (words[0] == "mouse") Host.Mouse(float.Parse(words[1]), float.Parse(words[2]));
			else if (words[0] == "click") Host.Click(rest);
			else if (words[0] == "type") Host.Type(rest);
			else if (words[0] == "send") GameObject.Find(words[1]).SendMessage(words[2], words[3]);
			else Host.Frames(int.Parse(words[0]), words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray());
			PrintScreen();
		}
	}

	static void PrintScreen () {
		Console.WriteLine("--- frame " + Time.time * 60 + ", time " + Time.time.ToString("F2"));
		foreach (GUIText text in UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Cast<GUIText>().Where(t => t.enabled))
			Console.WriteLine(text.name + ": " + text.text.Replace("\n", " / "));
		foreach (GUITexture texture in UnityEngine.Object.FindObjectsOfType(typeof(GUITexture)).Cast<GUITexture>().Where(t => t.enabled))
			Console.WriteLine(texture.name + ": " + (texture.texture ? texture.texture.name : "none") + " " + texture.color);
		Console.WriteLine(string.Join(" ", Host.screen));
	}
}
