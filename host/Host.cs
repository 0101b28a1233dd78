// The start, standing in for the Unity player: builds and loads the scenes, then takes the
// player's input, one command a line, and runs frames. No game logic lives here.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) Do(line);
	}

	public static void Start()
	{
		Engine.sBuilders["Gameui"] = Scenes.Gameui;
		Engine.sBuilders["GamePlay"] = Scenes.GamePlay;
		Engine.LoadScene("Gameui");
	}

	/// <summary>frames N, click NAME, press NAME, release NAME, drag NAME DX, show.</summary>
	public static void Do(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Engine.StartScripts();
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		switch (words.FirstOrDefault())
		{
			case null:
				return;
			case "show":
				Show();
				return;
			case "frames" when words.Length == 2 && int.TryParse(words[1], out int frames):
				for (int i = 0; i < frames; i++) Engine.Frame();
				return;
			case "click" when target?.GetComponent<Button>() != null:
				target.GetComponent<Button>().onClick.Invoke();
				return;
			case "press" when target?.GetComponent<EventTrigger>() != null:
				target.GetComponent<EventTrigger>().OnPointerDown(new BaseEventData());
				return;
			case "release" when target?.GetComponent<EventTrigger>() != null:
				target.GetComponent<EventTrigger>().OnPointerUp(new BaseEventData());
				return;
			case "drag" when target != null && words.Length == 3
				&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx):
				target.transform.localPosition.x += dx;
				return;
		}
		Console.WriteLine("error: unknown command or name: " + line);
	}

	/// <summary>
	/// The scene's name, then each active object's path with what it shows: text, sprite, fade,
	/// turn, playing animation, and outside the Canvas its place; then the sounds playing or
	/// started since the last show.
	/// </summary>
	static void Show()
	{
		Console.WriteLine("scene " + Engine.sScene);
		foreach (GameObject o in Engine.sObjects.Where(o => o.activeInHierarchy))
		{
			string path = o.name;
			for (Transform t = o.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
			Text text = o.GetComponent<Text>();
			Image image = o.GetComponent<Image>();
			float turn = o.transform.localEulerAngles.z;
			Vector3 at = o.transform.position;
			Console.WriteLine(path
				+ (text != null ? " \"" + text.text + "\"" : "")
				+ (image?.sprite != null ? " [" + image.sprite.name + "]" : "")
				+ (image != null && !image.color.Equals(new Color(1, 1, 1, 1)) ? $" fade {image.color.a:f2}" : "")
				+ (turn != 0 ? $" turned {(turn > 180 ? turn - 360 : turn):f0}" : "")
				+ (o.GetComponent<Animation>()?.isPlaying == true ? " animating" : "")
				+ (o.GetComponent<Camera>() is Camera camera ? $" size {camera.orthographicSize:f2}" : "")
				+ (path.StartsWith("Canvas") ? "" : $" at ({at.x:f2}, {at.y:f2})"));
		}
		foreach (AudioSource source in Engine.sObjects.SelectMany(o => o.GetComponents<AudioSource>()).Where(s => s.isPlaying))
			Console.WriteLine("sound playing: " + source.clip.name);
		if (Engine.sPlayed.Count > 0) Console.WriteLine("sounds started: " + string.Join(", ", Engine.sPlayed));
		Engine.sPlayed.Clear();
	}
}
