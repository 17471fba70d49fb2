/*
 * Tests that start named devices, advance time with Run, and check UI text, visibility and
 * NetworkManager or CommGUI state while portals are opened, listed, expanded, joined, shared,
 * restored after restart and left. Hosts is the shared helper that reads the master server's
 * portal list as seen from one device.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PortalTests : SceneTest
{
	/// <summary>
	/// Requests the host list inside device d, lets 0.1 seconds run, then polls and returns
	/// whatever that poll yields, so callers expecting a portal must have given registration time
	/// first.
	/// </summary>
	static HostData[] Hosts(Device d)
	{
		d.Do(() => MasterServer.RequestHostList("PlanetsideNSCommandPortal"));
		Run(0.1f);
		HostData[] hosts = null;
		d.Do(() => hosts = MasterServer.PollHostList());
		return hosts;
	}

	[Fact]
	public void J4_OpenPortalStartsAndRegistersServer()
	{
		Device host = Start("host");
		Run(1);
		Type(host, OpenPortal + "PortalDescr", "North push");
		OpenPortalAs(host, "Alpha");
		Run(4);
		host.Do(() => Assert.True(Network.isServer));
		// The saved input joins portal name, server, faction and description with '~' in that
		// order.
		host.Do(() => Assert.Equal("Alpha~Connery~NC~North push", PlayerPrefs.GetString("CreatePortalInput")));
		HostData portal = Hosts(host).Single();
		// The registered game name is server and faction, then "_-", then the portal name.
		Assert.Equal("ConneryNC_-Alpha", portal.gameName);
		Assert.Equal("North push", portal.comment);
		Assert.True(Shown(host, "UI/Menu/ForceInput"));
		Assert.Equal("Portal is openned and ready\n\n", Text(host, Toast));
	}

	[Fact]
	public void J4_EachPlaceholderLeftGivesItsPopupAndStartsNothing()
	{
		Device host = Start("host");
		Run(1);
		// These arrays run in parallel: index i gives a field, a valid value, its placeholder text
		// and, on the next line, the popup expected when that field keeps its placeholder.
		string[] fields = { "PortalName", "Server", "Faction", "PortalPass" }, values = { "Alpha", "Connery", "NC", "q" }, placeholders = { "Portal Name", "Server", "Faction", "Password" };
		string[] popups = { "PORTAL NAME IS NEEDED", "SERVER SELECTION IS NEEDED", "FACTION SELECTION IS NEEDED", "A PASSWORD IS NEEDED" };
		for (int i = 0; i < fields.Length; i++)
		{
			// Each pass types valid values everywhere except field i, which gets its placeholder,
			// so exactly one check fails; with i = 2, Faction holds "Faction" and the popup must
			// ask for a faction.
			for (int j = 0; j < fields.Length; j++) Type(host, OpenPortal + fields[j], i == j ? placeholders[j] : values[j]);
			Click(host, OpenPortal + "CreateServer");
			Run(0.1f);
			Assert.Contains(popups[i], Text(host, Popup));
			// Checked on every pass so one refusal cannot mask a server started by another.
			host.Do(() => Assert.False(Network.isServer));
		}
		// After all four refusals nothing may be registered.
		Assert.Empty(Hosts(host));
	}

	[Fact]
	public void J5_ListsPortalsOfServerAndFaction()
	{
		OpenPortalAs(Start("h1"), "Alpha");
		OpenPortalAs(Start("h2"), "Beta");
		Device other = Start("h3");
		// h3 picks another server, so its portal must not appear in the member's list, which keeps
		// the row count at two.
		Type(other, OpenPortal + "Server", "Emerald");
		Click(other, OpenPortal + "CreateServer");
		Device member = Start("m");
		Run(0.1f);
		ListPortals(member);
		Assert.Equal("Alpha (1)", Text(member, FindPortals + "PortalList/#0/Label"));
		Assert.Equal("Beta (1)", Text(member, FindPortals + "PortalList/#1/Label"));
		Assert.Equal(2, member.Find(FindPortals + "PortalList").transform.childCount);
		// The second row is placed below the first.
		Assert.True(member.Find(FindPortals + "PortalList/#1").transform.localPosition.y < 0);
	}

	[Fact]
	public void J5_PlaceholdersAndEmptyListsAreReported()
	{
		Device member = Start("m");
		Run(3);
		Click(member, FindPortals + "GetServerList");
		Run(0.1f);
		Assert.Contains("SERVER SELECTION IS NEEDED", Text(member, Popup));
		Type(member, FindPortals + "Server", "Connery");
		Click(member, FindPortals + "GetServerList");
		Run(0.1f);
		Assert.Contains("FACTION SELECTION IS NEEDED", Text(member, Popup));
		ListPortals(member);
		Run(7);
		Assert.Equal("No Portal was found, please try again\n\n", Text(member, Toast));
		OpenPortalAs(Start("host"), "Alpha");
		// Alpha now exists under Connery, so asking for Miller must give the combination message
		// rather than the plain not-found one.
		ListPortals(member, "Miller");
		Run(2);
		Assert.Equal("No Portal was found for this combination of Server and Faction\n\n", Text(member, Toast));
	}

	[Fact]
	public void J6_ChoosingPortalExpandsItAndCollapsesOthers()
	{
		OpenPortalAs(Start("h1"), "Alpha");
		OpenPortalAs(Start("h2"), "Beta");
		Device member = Start("m");
		ListPortals(member);
		PortalPrefab first = Get<PortalPrefab>(member, FindPortals + "PortalList/#0"), second = Get<PortalPrefab>(member, FindPortals + "PortalList/#1");
		member.Send(FindPortals + "PortalList/#0", "Expand");
		member.Send(FindPortals + "PortalList/#1", "Expand");
		// Expanding #1 after #0 moves the selection to index 1 and collapses #0.
		Assert.Equal(1, Get<NetworkManager>(member).selectPortalIndex);
		Assert.True(second.expanded && !first.expanded);
		Assert.Equal(Color.green, second.bg.color);
		Assert.Equal(1, second.labelDescr.alpha);
		// Expanding the already expanded row collapses it, resets the selection to -99 and turns
		// its background yellow.
		member.Send(FindPortals + "PortalList/#1", "Expand");
		Assert.Equal(-99, Get<NetworkManager>(member).selectPortalIndex);
		Assert.Equal(Color.yellow, second.bg.color);
	}

	[Fact]
	public void J7_JoiningBringsHostsForcesChatAndMapObjects()
	{
		Device host = Start("host");
		OpenPortalAs(host, "Alpha");
		Run(1);
		// The force, a chat line and one map object all exist before the member joins, so the join
		// must carry over existing state.
		Publish(host, "HQ");
		Type(host, Command + "Chat/ChatInput", "hello");
		Click(host, Command + "Chat/SendChat");
		host.Send("MASTER", "PutWayPoints");
		host.Send("MASTER", "StartRegisterPos");
		host.Send("MASTER", "EndRegisterPos");
		host.Send("MASTER", "DonePinMap");
		Device member = Start("m");
		Join(member);
		Run(5);
		Assert.Equal("Connected\n\n", Text(member, Toast));
		Assert.True(Shown(member, "UI/Menu/ForceInput"));
		Assert.Equal("HQ", Get<NetworkManager>(member).allForce.Single().fAlias);
		Assert.EndsWith("\n[ HQ ]: hello", Text(member, Command + "Chat/ChatLog"));
		Assert.Equal(4, Get<CommGUI>(member).allMapObjs.Single().typeIndex);
	}

	[Fact]
	public void J7_PlaceholderOrWrongPasswordDoesNotJoin()
	{
		OpenPortalAs(Start("host"), "Alpha");
		Device member = Start("m");
		// "Password" is the field's placeholder, so the join stops at the popup.
		Join(member, "Password");
		Assert.Contains("A PASSWORD IS NEEDED", Text(member, Popup));
		Click(member, "UI/Popup/Window/Scale/OK");
		Run(1);
		// After the popup is dismissed, a wrong password must fail to connect and leave the member
		// without a client connection.
		Join(member, "wrong");
		Assert.Contains("Unable to Connect", Text(member, Popup));
		member.Do(() => Assert.False(Network.isClient));
	}

	[Fact]
	public void J8_ForceReachesEveryDeviceAndUpdates()
	{
		// The tests below treat all[0] as the host.
		Device[] all = Session("m1", "m2");
		foreach (Device d in all)
		{
			NetworkManager netMan = Get<NetworkManager>(d);
			Assert.Equal(new[] { "HOST", "M1", "M2" }, netMan.allForce.Select(f => f.fAlias).OrderBy(a => a));
			Assert.Equal(3, Get<CommGUI>(d).allForcesIntelPad.Count);
			Assert.Equal(3, Get<CommGUI>(d).allMapViewForce.Count);
			Assert.True(netMan.NSLogo.isPlaying);
		}
		Force hostForce = Get<NetworkManager>(all[1]).allForce.Single(f => f.fAlias == "HOST");
		// Seen from m1, the host's force, which has not yet been published, carries these position
		// and continent values.
		Assert.Equal("-9999", hostForce.fPosX);
		Assert.Equal("Indar", hostForce.fContinent);
		// Each member's colour follows the forces already there
		Assert.Equal(Get<CommGUI>(all[0]).fColors.Take(3), Get<NetworkManager>(all[1]).allForce.OrderBy(f => f.fAlias).Select(f => f.fColr));
		Publish(all[0], "HQ");
		// hostForce was read from m1 before Publish, so the new alias shows on that same object
		// and no force is added.
		Assert.Equal("HQ", hostForce.fAlias);
		Assert.Equal(3, Get<NetworkManager>(all[1]).allForce.Count);
	}

	[Fact]
	public void J8_ObserverSendsNothingAndHidesOrderPad()
	{
		Device host = Start("host");
		OpenPortalAs(host, "Alpha");
		Run(1);
		Click(host, ForceInput + "ActivateObserver");
		Publish(host, "HQ");
		// An observer's publish adds no force, not even on its own device.
		Assert.Empty(Get<NetworkManager>(host).allForce);
		Assert.False(Shown(host, Command + "OrderPad"));
		Assert.False(Shown(host, Command + "OrderPanelSlide"));
	}

	[Fact]
	public void J9_InputsComeBackAfterRestartAndReload()
	{
		Device first = Start("a");
		Run(1);
		OpenPortalAs(first, "Alpha");
		ListPortals(first);
		Publish(first, "HQ");
		// Quitting and starting a device with the same name "a" checks that inputs survive a
		// restart.
		first.Do(Application.Quit);
		Device again = Start("a");
		Run(1);
		Assert.Equal("Alpha", Text(again, OpenPortal + "PortalName"));
		Assert.Equal("NC", Text(again, OpenPortal + "Faction"));
		Assert.Equal("Connery", Text(again, FindPortals + "Server"));
		Assert.Equal("HQ squad", Text(again, ForceInput + "ForceName"));
		Type(again, ForceInput + "ForceName", "typed");
		// After ReloadScene the typed "typed" is gone and the stored force name returns.
		again.Send("MASTER", "ReloadScene");
		Run(1);
		Assert.Equal("HQ", Text(again, ForceInput + "ForceAlias"));
		Assert.Equal("HQ squad", Text(again, ForceInput + "ForceName"));
	}

	[Fact]
	public void J10_HostRemovesLeavingMemberAndItsObjects()
	{
		Device[] all = Session("m1");
		// The member files a request and places one map object, then syncs so the host holds one
		// of each.
		Type(all[1], Command + "OrderPad/Request", "Need armor");
		all[1].Send("MASTER", "PutWayPoints");
		all[1].Send("MASTER", "StartRegisterPos");
		all[1].Send("MASTER", "EndRegisterPos");
		all[1].Send("MASTER", "DonePinMap");
		all[1].Send("MASTER", "SyncMyForceInfos");
		Run(1);
		CommGUI hostGui = Get<CommGUI>(all[0]);
		Assert.Single(hostGui.allMapObjs);
		Assert.Single(hostGui.allRnS);
		// Disconnecting must strip the member's force, pads, map object and request from the host
		// and return the member to Home.
		Click(all[1], Command + "DisconnectForce");
		Run(1);
		Assert.Single(Get<NetworkManager>(all[0]).allForce);
		Assert.Single(hostGui.allForcesIntelPad);
		Assert.Single(hostGui.allMapViewForce);
		Assert.Empty(hostGui.allMapObjs);
		Assert.Empty(hostGui.allRnS);
		Assert.EndsWith("\nM1 squad Disconnected", Text(all[0], Command + "Chat/ChatLog"));
		Assert.True(Shown(all[1], "UI/Menu/Home"));
		Assert.False(Shown(all[1], "UI/Menu/Command"));
	}

	[Fact]
	public void J10_MemberOfQuittingHostGetsPopupAndOkReloads()
	{
		Device[] all = Session("m1");
		// Once the host quits, the member gets the lost-connection popup and the master list no
		// longer shows the portal.
		all[0].Do(Application.Quit);
		Run(1);
		Assert.Contains("Lost connection to the Portal Host", Text(all[1], Popup));
		Assert.Empty(Hosts(all[1]));
		Click(all[1], "UI/Popup/Window/Scale/OK");
		Run(1);
		Assert.True(Shown(all[1], "UI/Menu/Home"));
		Assert.Empty(Get<NetworkManager>(all[1]).allForce);
	}

	[Fact]
	public void J27_AutoServerDoesNothingOutsideTheEditor()
	{
		Device host = Start("host");
		// Even with autoServer set, the device must stay non-server and keep Home shown.
		host.Do(() => Get<NetworkManager>(host).autoServer = true);
		Run(1);
		host.Do(() => Assert.False(Network.isServer));
		Assert.True(Shown(host, "UI/Menu/Home"));
	}
}
