// The start: does the Unity player's part. It builds the scenes, opens Login, then reads one typed
// command a line from standard input (see README.md) and quits at the end of input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Invariant culture makes float.Parse read "0.5" and the printed numbers use a dot on any machine
// locale.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Reset must come before the options, because it clears KTPlay.Available and would undo --ktplay.
Engine.Reset();
for (int i = 0; i < args.Length; i++)
{
	// --seed takes the next argument as its value and skips past it.
	if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
	else if (args[i] == "--ktplay") KTPlay.Available = true;
	else { Console.Error.WriteLine("usage: Host [--seed N] [--ktplay]"); return 2; }
}
// Scenes must be registered before Load looks up "Login". The first Frame then runs the new
// scene's Start methods before any command is read.
Scenes.Register();
Engine.Load("Login");
Engine.Frame();
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0) continue;
	// rest is the text after the command word with its inner spaces kept, used as an object path.
	// For example, "click  Canvas/Login/start " gives "Canvas/Login/start".
	string rest = line.Trim().Substring(w[0].Length).Trim();
	try
	{
		switch (w[0])
		{
			// Run rounds seconds to whole 1/64 s frames, so "run 1" runs 64 frames.
			case "run": Engine.Run(float.Parse(w[1])); break;
			case "key":
				KeyCode key = Enum.Parse<KeyCode>(w[1]);
				// A key stays held across frames until a later "key X" command with any word other
				// than "down".
				if (w[2] == "down") Engine.Keys.Add(key); else Engine.Keys.Remove(key);
				break;
			case "click": Engine.Click(rest); Step(); break;
			case "press": Engine.Pointer(rest, "down"); Step(); break;
			case "release": Engine.Pointer(rest, "up"); Step(); break;
			case "enter": case "exit": Engine.Pointer(rest, w[0]); Step(); break;
			// "stick off" releases the stick; otherwise the two numbers are the axis held from now
			// on.
			case "stick": Engine.Stick = w[1] == "off" ? null : new Vector2(float.Parse(w[1]), float.Parse(w[2])); break;
			case "tap": Engine.Tap(float.Parse(w[1]), float.Parse(w[2])); break;
			case "pause": Engine.Pause(true); break;
			case "resume": Engine.Pause(false); break;
			case "quit": Engine.Quit(); return 0;
			case "show": Show(); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}
	catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
	{
		Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
	}
}
// End of input also quits.
Engine.Quit();
return 0;

// One frame after an input; when it swapped the scene, the new scene's first frame too.
static void Step()
{
	string scene = Engine.Scene;
	// Load happens at the end of a frame, so a new scene is only woken there; the extra frame runs
	// its Start and first Update.
	Engine.Frame();
	if (Engine.Scene != scene) Engine.Frame();
}

// Prints the screen as text: active Texts and Images, the cars, sounds, and what OnGUI drew.
static void Show()
{
	Console.WriteLine($"scene {Engine.Scene}, time {Time.time:0.00} s");
	foreach (GameObject go in Engine.All().Where(g => g.activeInHierarchy))
	{
		Text text = go.GetComponent<Text>();
		Image image = go.GetComponent<Image>();
		// PlayerCar is tried first, then EnemyCar; the cast lets both share the Car fields below.
		Car car = (Car)go.GetComponent<PlayerCar>() ?? go.GetComponent<EnemyCar>();
		if (text != null && text.enabled) Console.WriteLine($"text  {Path(go)} \"{text.text}\" {text.color}");
		if (image != null && image.IsActive()) Console.WriteLine($"image {Path(go)} sprite {image.sprite?.name ?? "none"} fill {image.fillAmount:0.##}");
		if (car != null)
		{
			// Lists the car's direct children other than "head", each with its sprite name if it
			// has one.
			string parts = string.Join(", ", Engine.All().Where(g => g.transform.parent == go.transform && g.name != "head")
				.Select(g => g.name + (g.GetComponent<SpriteRenderer>()?.sprite is Sprite s ? " on " + s.name : "")));
			Console.WriteLine($"car   {car.playerID} \"{car.carName}\"{(car is PlayerCar ? " (player)" : "")} {go.name} at {go.transform.position} " +
				$"heading {go.transform.eulerAngles.z:0.#} speed {go.GetComponent<Rigidbody2D>().velocity.magnitude:0.##} kills {car.killNum}" +
				(parts.Length > 0 ? " with " + parts : ""));
		}
		// A sound shows only as a root object whose name ends in "Sound(Clone)".
		if (go.transform.parent == null && go.name.EndsWith("Sound(Clone)")) Console.WriteLine($"sound {go.name}");
	}
	foreach (var (kind, rect, text, color) in Engine.Gui) Console.WriteLine($"{kind,-7}\"{text}\" at {rect} {color}");
}

// Builds a path such as "Canvas/Login/start", the same form that click, press and release take.
static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
