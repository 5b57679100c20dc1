// The example: loads the level (or --scene NAME) on the engine's stand-in and plays it with typed commands,
// one a line, at 60 frames a second of game time, printing what a player would see after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

const string usage = "commands: wait S | move H V S | look X Y | fire S | key Alpha1-4|R|M|Backspace|Escape | scroll D | quit";
float diff = 1f, sensitivity = 0.5f;
bool endless = false;
string scene = "Level";
// Gives NaN for text that is not a finite number, read with a dot as the decimal mark whatever the
// locale; callers take NaN as a bad argument.
float Number(string word) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) && float.IsFinite(n) ? n : float.NaN;
for (int i = 0; i < args.Length; i++)
{
	switch (args[i])
	{
		// An option whose value is missing or not a number falls to default, which prints the
		// options and exits with 1.
		case "--diff" when i + 1 < args.Length && !float.IsNaN(Number(args[i + 1])): diff = Number(args[++i]); break;
		case "--sensitivity" when i + 1 < args.Length && !float.IsNaN(Number(args[i + 1])): sensitivity = Number(args[++i]); break;
		case "--endless": endless = true; break;
		case "--scene" when i + 1 < args.Length: scene = args[++i]; break;
		default:
			Console.WriteLine("options: --diff X | --endless | --sensitivity X | --scene Level|TutorialScreen|TutorialScene");
			return 1;
	}
}

Scenes.Start(scene, diff, endless, sensitivity);
Console.WriteLine(usage);
Console.WriteLine(Scenes.Screen());
for (string line; Engine.sceneName != "MainMenu" && (line = Console.ReadLine()) != null;)
{
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	var n = words.Skip(1).Select(Number).ToArray();
	bool Numbers(int count) => n.Length == count && !n.Any(float.IsNaN);
	Action press = null;
	// Look, scroll and key commands last one frame; wait, move and fire take their seconds from
	// the command.
	float seconds = Scenes.FrameTime;
	switch (words.FirstOrDefault())
	{
		case "quit": return 0;
		case "wait" when Numbers(1): press = () => { }; seconds = n[0]; break;
		case "move" when Numbers(3): press = () => { Input.axes["Horizontal"] = n[0]; Input.axes["Vertical"] = n[1]; }; seconds = n[2]; break;
		case "look" when Numbers(2): press = () => { Input.axes["Mouse X"] = n[0]; Input.axes["Mouse Y"] = n[1]; }; break;
		case "fire" when Numbers(1): press = () => Input.leftButton = true; seconds = n[0]; break;
		case "scroll" when Numbers(1): press = () => Input.mouseScrollDelta = new Vector2(0, n[0]); break;
		case "key" when words.Length == 2 && Enum.GetNames<KeyCode>().Contains(words[1]): press = () => Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); break;
	}
	// An unknown or malformed command runs no frame.
	if (press == null)
	{
		Console.WriteLine(usage);
		continue;
	}
	Scenes.Play(press, seconds);
	Console.WriteLine(Scenes.Screen());
}
if (Engine.sceneName == "MainMenu")
{
	Console.WriteLine("MainMenu is loaded; the main menu is not part of this code, so the example ends.");
}
return 0;
