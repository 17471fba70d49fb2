/*
 * Reads commands from standard input, one per line, as "device command rest". The first word names
 * a device, which is created on first use with Scene.Build as its level loader; the second word
 * picks a case in Command. Every command runs inside device.Do, so Device.Current is that device
 * while it executes. Any exception is printed with the device name and the whole line, and reading
 * then goes on. Commands set fake input (mouse, scroll, key, touch, online), write text into
 * labels, send messages to objects, advance every device's frames, or print object trees.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The engine's part: starts a device for each new name and feeds it the user's input lines
public static class Program
{
	static readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();

	public static void Main()
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// The line is split into at most three pieces, so the rest keeps its spaces: "phone
			// type UI/Menu/Home/OpenPortal/PortalName My Portal" gives the device, the command and
			// "UI/Menu/Home/OpenPortal/PortalName My Portal".
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 2) continue;
			if (!devices.ContainsKey(words[0])) devices[words[0]] = new Device(words[0], Scene.Build);
			Device device = devices[words[0]];
			string rest = words.Length > 2 ? words[2] : string.Empty;
			try
			{
				device.Do(() => Command(device, words[1], rest));
			}
			catch (Exception e)
			{
				Console.WriteLine(words[0] + ": cannot " + line + ": " + e.Message);
			}
		}
	}

	static void Command(Device device, string command, string rest)
	{
		string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (command)
		{
			case "type":
				// Only the first space splits off the path, so "X a b" writes "a b" into X's
				// label, and a bare path empties the label.
				string[] field = rest.Split(' ', 2);
				GameObject input = device.Find(field[0]);
				input.GetComponent<UILabel>().text = field.Length > 1 ? field[1] : string.Empty;
				// An object that also has a UIInput gets the same text in mText, so both stay in
				// step.
				if (input.GetComponent<UIInput>() != null) input.GetComponent<UIInput>().mText = input.GetComponent<UILabel>().text;
				break;
			case "send":
				string[] message = rest.Split(' ', 3);
				// A message with no name throws IndexOutOfRangeException, which Main reports. An
				// optional third part is turned into a typed value by Value.
				device.Send(message[0], message[1], message.Length > 2 ? Value(device, message[2]) : null);
				break;
			case "mouse":
				Input.mousePosition = new Vector3(Number(args[0]), Number(args[1]), 0);
				break;
			case "scroll":
				Input.SetAxis("Mouse ScrollWheel", Number(args[0]));
				break;
			case "key":
				Input.SetKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true));
				break;
			case "touch":
				// The phase comes first, then two finger positions, as in "touch moved 10 20 30
				// 40". Fewer than five arguments clear all touches.
				Input.touches = args.Length < 5 ? new Touch[0] : new[] { Finger(args[1], args[2], args[0]), Finger(args[3], args[4], args[0]) };
				break;
			case "online":
				Application.internetReachability = args[0] == "no" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "wait":
				// Run is static, so waiting advances every device, not only the one named on the
				// line.
				Device.Run(Number(args[0]));
				break;
			case "show":
				foreach (string path in args.Length > 0 ? args : new[] { "UI", "Map", "Tooltip", "Inventory" }) Show(device.Find(path) == null ? null : device.Find(path).transform, path);
				break;
			default:
				throw new ArgumentException("unknown command");
		}
	}

	// The screen's stand-in: each active object with its local position, its scale when not 1, a widget's
	// colour when not white, a sprite's or texture's name, and its label's text
	static void Show(Transform t, string path)
	{
		if (t == null) Console.WriteLine("  " + path + ": nothing");
		if (t == null || !t.gameObject.activeSelf) return;
		UIWidget widget = t.GetComponent<UIWidget>();
		UISprite sprite = widget as UISprite;
		UITexture texture = widget as UITexture;
		UILabel label = t.GetComponent<UILabel>();
		string line = "  " + path + " " + t.localPosition + (t.localScale.Equals(Vector3.one) ? string.Empty : " scale " + t.localScale);
		if (widget != null && !widget.color.Equals(Color.white)) line += " " + widget.color;
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) line += " sprite " + sprite.spriteName;
		if (texture != null && texture.mainTexture != null) line += " texture " + texture.mainTexture.name;
		Console.WriteLine(line + (label == null ? string.Empty : " \"" + label.text.Replace("\n", "\\n") + "\""));
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path + "/" + t.GetChild(i).name);
	}

	// An object path, a number, x,y, true or false, or text
	static object Value(Device device, string text)
	{
		GameObject go = device.Find(text);
		if (go != null) return go;
		float number;
		// Order matters. An existing object path wins first, then a float ("3" gives 3f), then
		// "x,y" ("1,2" gives Vector2(1, 2)), then true or false, and anything else stays text.
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
		string[] xy = text.Split(',');
		// The second half goes through Number, which throws on bad input, so "1,abc" fails instead
		// of falling back to text.
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return new Vector2(number, Number(xy[1]));
		bool flag;
		if (bool.TryParse(text, out flag)) return flag;
		return text;
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	static Touch Finger(string x, string y, string phase)
	{
		return new Touch { position = new Vector2(Number(x), Number(y)), phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), phase, true) };
	}
}
