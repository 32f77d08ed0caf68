// The start: does the host's part that Unity's player does for the game in src/. It loads the
// scenes of Scenes.cs through the stand-in in stubs/, and plays them from typed commands.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
	public static void Main()
	{
		Begin();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			Console.Write(Command(line));
		if (Application.quitRequested)
			Console.WriteLine("The game quit.");
	}

	// Starts in "Menu", awake and ready for a click.
	public static void Begin()
	{
		PlayerLoop.Reset();
		Scenes.Register();
		SceneManager.LoadScene("Menu");
		Frames(2);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Application.quitRequested; i++)
			PlayerLoop.RunFrame();
	}

	public static string Command(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		string[] pair = rest.Split(' ');
		switch (words[0])
		{
			case "click":
				var button = Scenes.buttons.FirstOrDefault(b => b.Name == rest && b.Panel.activeSelf);
				if (button == null)
					return "No button '" + rest + "' on screen.\n";
				button.OnClick();
				Frames(1);
				// A scene that the click loaded is on screen once its objects have started.
				Frames(button.Panel == null ? 1 : 0);
				return "";
			case "axis" when pair.Length == 2 && (pair[0] == "Horizontal" || pair[0] == "Vertical")
				&& float.TryParse(pair[1], out float value) && Math.Abs(value) <= 1:
				Input.SetAxis(pair[0], value);
				return "";
			case "press" when rest == "Fire1" || rest == "Fire2" || rest == "Cancel":
				Input.PressButton(rest);
				return "";
			case "wait" when float.TryParse(rest, out float seconds) && seconds >= 0:
				Frames((int)Math.Round(seconds / Time.deltaTime));
				return "";
			case "show":
				return Show();
			case "":
				return "";
		}
		return "Unknown command '" + line.Trim() + "': use click BUTTON, axis Horizontal|Vertical -1..1, press Fire1|Fire2|Cancel, wait SECONDS or show.\n";
	}

	static string F(float f) => f.ToString("0.00");

	// The screen as a player would see it.
	public static string Show()
	{
		var text = new StringBuilder("Scene " + SceneManager.loadedScene + " at " + F(Time.time) + " s\n");
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			Color? color = t.GetComponent<SpriteRenderer>()?.color ?? t.GetComponent<Image>()?.color;
			text.Append("  " + t.gameObject.name + " (" + F(t.position.x) + ", " + F(t.position.y) + ") scale " + F(t.localScale.x)
				+ (color is Color c ? " colour (" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")" : "")
				+ (t.GetComponent<Animator>()?.trigger is string trigger ? " animation " + trigger : "") + "\n");
		}
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			text.Append("  Text: " + t.text + "\n");
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
			text.Append("  Sound: " + a.clip?.name + "\n");
		foreach (Button b in Scenes.buttons.Where(b => b.Panel.activeSelf))
			text.Append("  Button: " + b.Name + "\n");
		return text.ToString();
	}
}
