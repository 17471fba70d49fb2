/*
 * Base for the scene cases. Each case gets a fresh temporary data folder, captured console output
 * and a list of the devices it started; Dispose quits them all, restores the console and deletes
 * the folder. The static helpers act on a device through object paths in its scene: Type sets
 * label text inside Do, Click routes ButtClick through MASTER, and Session chains OpenPortalAs,
 * Join and Publish into a ready host and members. The waits given to Run let menus slide and
 * network messages arrive before the next step reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Devices on the example's scene in a fresh data folder, with their log; all of them quit afterwards
public abstract class SceneTest : IDisposable
{
	/// <summary>
	/// Label paths for the popup and toast, and page prefixes that end in a slash so a child name
	/// can be appended.
	/// </summary>
	protected const string Popup = "UI/Popup/Window/Scale/Label", Toast = "UI/Toast/Window/Label", OpenPortal = "UI/Menu/OpenPortal/", FindPortals = "UI/Menu/FindPortals/", ForceInput = "UI/Menu/ForceInput/", Command = "UI/Menu/Command/";
	/// <summary>
	/// Every device made by Start, so that Dispose can quit each one.
	/// </summary>
	readonly List<Device> devices = new List<Device>();
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// The console writer from before the redirection, put back in Dispose.
	/// </summary>
	readonly TextWriter console = Console.Out;

	protected SceneTest()
	{
		// DataRoot and Console.Out are shared by all devices and cases, which is why parallel runs
		// are turned off for the assembly.
		Device.DataRoot = Directory.CreateTempSubdirectory().FullName;
		Console.SetOut(log);
	}

	protected string Log { get { return log.ToString(); } }

	protected Device Start(string name)
	{
		Device device = new Device(name, Scene.Build);
		devices.Add(device);
		return device;
	}

	protected static void Run(float seconds) { Device.Run(seconds); }
	protected static string Text(Device d, string path) { return d.Find(path).GetComponent<UILabel>().text; }
	protected static void Type(Device d, string path, string text) { d.Do(() => d.Find(path).GetComponent<UILabel>().text = text); }
	/// <summary>
	/// The click goes to MASTER's ButtClick with the target object, not to the button itself.
	/// </summary>
	protected static void Click(Device d, string path) { d.Send("MASTER", "ButtClick", d.Find(path)); }
	protected static T Get<T>(Device d, string path = "MASTER") { return d.Find(path).GetComponent<T>(); }
	protected static bool Shown(Device d, string path) { return d.Find(path).activeInHierarchy; }

	protected static void OpenPortalAs(Device host, string name, string password = "q")
	{
		Type(host, OpenPortal + "PortalName", name);
		Type(host, OpenPortal + "Server", "Connery");
		Type(host, OpenPortal + "Faction", "NC");
		Type(host, OpenPortal + "PortalPass", password);
		Click(host, OpenPortal + "CreateServer");
	}

	protected static void ListPortals(Device member, string server = "Connery")
	{
		// Slides to the find page only when another page is current, then waits 1.5 s for the
		// slide.
		if (Get<GUIManager>(member).currentMenu.name != "FindPortals")
		{
			Click(member, "UI/Menu/Home/FindPortals");
			Run(1.5f);
		}
		Type(member, FindPortals + "Server", server);
		Type(member, FindPortals + "Faction", "NC");
		Click(member, FindPortals + "GetServerList");
		// The 3.2 s wait gives the server list time to arrive before it is read.
		Run(3.2f);
	}

	protected static void Join(Device member, string password = "q")
	{
		ListPortals(member);
		// Expands the first listed portal, so the member joins whichever portal is listed first on
		// that server.
		member.Send(FindPortals + "PortalList/#0", "Expand");
		Type(member, FindPortals + "Password", password);
		Click(member, FindPortals + "Connect");
		Run(1);
	}

	// Fills the force page and presses its Done button
	protected static void Publish(Device d, string alias)
	{
		Type(d, ForceInput + "ForceAlias", alias);
		Type(d, ForceInput + "ForceName", alias + " squad");
		// Pressing Command finishes the page; the one-second run lets the force reach the others.
		Click(d, ForceInput + "Command");
		Run(1);
	}

	// Types into the order pad and publishes my force
	protected static void Order(Device d, string field, string text)
	{
		Type(d, Command + "OrderPad/" + field, text);
		d.Send("MASTER", "SyncMyForceInfos");
		Run(1);
	}

	// A press and release at the screen point after the map command
	protected static void Press(Device d, string command, float x, float y)
	{
		// The command is sent first so the press is read as that placement; starting and ending at
		// one point counts as a press, not a drag.
		d.Send("MASTER", command);
		d.Do(() => Input.mousePosition = new Vector3(x, y, 0));
		d.Send("MASTER", "StartRegisterPos");
		d.Send("MASTER", "EndRegisterPos");
	}

	// A host with an open portal and the named members joined, each force published
	protected Device[] Session(params string[] members)
	{
		List<Device> all = new List<Device> { Start("host") };
		OpenPortalAs(all[0], "Alpha");
		// The wait lets the portal open before members search for it.
		Run(1);
		foreach (string name in members)
		{
			all.Add(Start(name));
			Join(all[all.Count - 1]);
		}
		Publish(all[0], "HOST");
		// Members publish after the host, with their names upper-cased as aliases, so "m1" becomes
		// "M1".
		for (int i = 0; i < members.Length; i++) Publish(all[i + 1], members[i].ToUpper());
		return all.ToArray();
	}

	public void Dispose()
	{
		// Devices quit while console output still goes to the log; the console is restored and the
		// folder deleted only after that.
		foreach (Device d in devices) d.Do(Application.Quit);
		Console.SetOut(console);
		Directory.Delete(Device.DataRoot, true);
	}
}
