/*
 * Drives a host and joined member devices through the command screen and checks what each one
 * sees: intel pads, tab switching, chat, force colour, and requests and suggestions with their
 * votes and filters. Each case builds a session with Session, types into order-pad labels and
 * publishes with Order or SyncMyForceInfos, then waits with Run so network messages arrive before
 * anything is asserted. In a session, device 0 is the host and later indexes follow the member
 * names in order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CommandTests : SceneTest
{
	[Fact]
	public void J11_PadShowsForceAndGrowsWithItsText()
	{
		Device[] all = Session("m1");
		// The member types straight into the pad labels; nothing reaches the host until the Order
		// call publishes the force, which carries the Do and Suggest text along with the request.
		Type(all[1], Command + "OrderPad/Do", "Attack");
		Type(all[1], Command + "OrderPad/Suggest", "Flank left");
		Order(all[1], "Request", "Need armor");
		CommGUI hostGui = Get<CommGUI>(all[0]);
		// Session publishes the member with alias M1 and name "M1 squad", so the host lists its
		// pad as "[ M1 ] M1 squad"; the other pad is the host's own.
		ForceIntelPad pad = hostGui.allForcesIntelPad.Single(p => p.dAliasName.text == "[ M1 ] M1 squad"), own = hostGui.allForcesIntelPad.Single(p => p != pad);
		// The request comes before the suggestion, each with its marker and a trailing blank line;
		// the host's own pad stays empty because it sent neither.
		Assert.Equal(" *r* Need armor\n\n *s* Flank left\n", pad.dReqNSugg.text);
		Assert.Equal("icon_Order - Attack", pad.dStatus.spriteName);
		Assert.Equal("icon_Obj - Objective", pad.dObj.spriteName);
		// The member's pad takes the second entry of the host's colour table.
		Assert.Equal(hostGui.fColors[1], pad.bg.GetComponent<UISprite>().color);
		Assert.Equal(string.Empty, own.dReqNSugg.text);
		// Leaving and re-entering the intel tab lays the pads out again, and the heights below are
		// read only after that.
		all[0].Send("MASTER", "DisplayCHATtab");
		all[0].Send("MASTER", "DisplayINTELtab");
		// The expected height is the base 112 plus 17 for each of the four line breaks in the pad
		// text above, so 180 in all.
		Assert.Equal(112 + 4 * 17, pad.bg.localScale.y);
		Assert.Equal(112, own.bg.localScale.y);
		// The collider centre sits at minus half that height, -90, so the collider covers the pad
		// downward from its top.
		Assert.Equal(-(112 + 4 * 17) / 2f, pad.collida.center.y);
	}

	[Fact]
	public void J12_OneTabAtATimeAndOrderPanelPublishesOnReturn()
	{
		Device d = Session()[0];
		d.Send("MASTER", "DisplayMAPtab");
		// The map tab shows the map view, its menu and the MAP marker, and hides the intel and
		// chat panels along with the INTEL marker.
		Assert.True(Shown(d, "Map/MapView") && Shown(d, "Map/MapMenu") && Shown(d, Command + "Marks/MAP"));
		Assert.False(Shown(d, Command + "Intel") || Shown(d, Command + "Marks/INTEL") || Shown(d, Command + "Chat"));
		// Sliding the order panel out hides the map; sliding it back restores the map and
		// publishes what was typed, so fDo reaches the host without a SyncMyForceInfos call.
		Click(d, Command + "OrderPanelSlide");
		Assert.False(Shown(d, "Map/MapView") || Shown(d, "Map/MapMenu"));
		Type(d, Command + "OrderPad/Do", "Defend");
		Click(d, Command + "OrderPanelSlide");
		// The one-second run lets the slide finish and the force update reach the host.
		Run(1);
		Assert.True(Shown(d, "Map/MapView") && Shown(d, "Map/MapMenu"));
		Assert.Equal("Defend", Get<NetworkManager>(d).allForce.Single().fDo);
	}

	[Fact]
	public void J13_ChatReachesEveryDeviceWithoutBars()
	{
		Device[] all = Session("m1");
		// The bar is stripped before sending, so "go|go" arrives as "gogo" on every device, the
		// sender included, after the sender's alias.
		Type(all[1], Command + "Chat/ChatInput", "go|go");
		Click(all[1], Command + "Chat/SendChat");
		Run(0.1f);
		foreach (Device d in all) Assert.EndsWith("\n[ M1 ]: gogo", Text(d, Command + "Chat/ChatLog"));
		// The input's label and its stored text are both cleared after sending.
		Assert.Equal(string.Empty, Text(all[1], Command + "Chat/ChatInput"));
		Assert.Equal(string.Empty, Get<UIInput>(all[1], Command + "Chat/ChatInput").mText);
	}

	[Fact]
	public void J14_ColourChooserSetsMyForceColour()
	{
		Device[] all = Session("m1");
		// Opening the chooser shows it; picking its child named 3 closes it again.
		Click(all[1], Command + "OrderPad/OpenColorChooser");
		Assert.True(Shown(all[1], Command + "OrderPad/ColorChooser"));
		all[1].Send("MASTER", "ChangeMyForceColor", all[1].Find(Command + "OrderPad/ColorChooser/3"));
		Assert.False(Shown(all[1], Command + "OrderPad/ColorChooser"));
		// The choice stays local until the force is published; the host then stores Color.blue for
		// M1.
		all[1].Send("MASTER", "SyncMyForceInfos");
		Run(0.1f);
		Assert.Equal(Color.blue, Get<NetworkManager>(all[0]).allForce.Single(f => f.fAlias == "M1").fColr);
	}

	[Fact]
	public void J15_RequestReachesAllWithDistanceAlertAndResponders()
	{
		Device[] all = Session("m1");
		// Screen point (400, 240) is the map origin, so the host pins at (0, 0) and the member at
		// (30, 40); the 30-40 offset between them is the 50 m in the request label.
		Press(all[0], "PinForceLocation", 400, 240);
		Press(all[1], "PinForceLocation", 430, 280);
		all[0].Send("MASTER", "DonePinMap");
		all[0].Send("MASTER", "DisplayRNStab");
		// The host's own "Request Assistance" makes no entry, so the single entry is M1's request.
		Order(all[0], "Request", "Request Assistance");
		Order(all[1], "Request", "Need armor");
		RnSObject request = Get<CommGUI>(all[0]).allRnS.Single();
		Assert.StartsWith("[ M1 ] Indar, SW of Bravo ( 50 m ) \n\n\nNeed armor", request.label.text);
		// A new request plays the host's alert sound and adds the *r* marker to the R & S tab
		// label.
		Assert.True(Get<AudioSource>(all[0]).isPlaying);
		Assert.Equal("R & S*r*", Text(all[0], Command + "DisplayRNStab/Label"));
		// Responding twice on the host adds HOST only once to M1's responders.
		all[0].Do(() => { request.SendMessage("Respond"); request.SendMessage("Respond"); });
		Run(0.1f);
		// The member republishes the same request, and every device still holds " HOST" as the
		// responders.
		Order(all[1], "Request", "Need armor");
		foreach (Device d in all) Assert.Equal(" HOST", Get<NetworkManager>(d).allForce.Single(f => f.fAlias == "M1").fResponders);
		// Switching the request back to "Request Assistance" removes the entry and the marker.
		Order(all[1], "Request", "Request Assistance");
		Assert.Empty(Get<CommGUI>(all[0]).allRnS);
		Assert.Equal("R & S", Text(all[0], Command + "DisplayRNStab/Label"));
	}

	[Fact]
	public void J15_VotesChangePointsEverywhereAndResort()
	{
		Device[] all = Session("m1", "m2");
		all[0].Send("MASTER", "DisplayRNStab");
		Order(all[1], "Suggest", "Flank");
		Order(all[2], "Suggest", "Hold");
		CommGUI hostGui = Get<CommGUI>(all[0]);
		RnSObject flank = hostGui.allRnS.Single(r => r.labelText == "Flank"), hold = hostGui.allRnS.Single(r => r != flank);
		all[0].Do(() => hold.SendMessage("UpVote"));
		Run(0.1f);
		// One up vote from the host gives M2 one suggestion point on every device.
		foreach (Device d in all) Assert.Equal(1, Get<NetworkManager>(d).allForce.Single(f => f.fAlias == "M2").fSuggestPoint);
		// The list is ordered by points, ascending: hold with 1 point follows flank with 0, takes
		// the name "1" from its index, and is placed higher on screen.
		Assert.Equal(new[] { flank, hold }, hostGui.allRnS);
		Assert.Equal("1", hold.name);
		Assert.True(hold.transform.localPosition.y > flank.transform.localPosition.y);
		// Two down votes take hold from 1 to -1, so it sorts ahead of flank.
		all[0].Do(() => { hold.SendMessage("DownVote"); hold.SendMessage("DownVote"); });
		Run(0.1f);
		Assert.Equal(-1, hold.sPoint);
		Assert.Equal(new[] { hold, flank }, hostGui.allRnS);
	}

	[Fact]
	public void J15_FiltersShowOneKind()
	{
		Device[] all = Session("m1", "m2");
		all[0].Send("MASTER", "DisplayRNStab");
		// A second request from the same force replaces the first, so M1 has one entry ending in
		// "Need air" and M2 has one suggestion, two entries in all.
		Order(all[1], "Request", "Need armor");
		Order(all[1], "Request", "Need air");
		Order(all[2], "Suggest", "Hold");
		// Each label carries the *r* and *s* markers while entries of that kind exist.
		Assert.Equal("R & S*r**s*", Text(all[0], Command + "DisplayRNStab/Label"));
		Assert.Equal("REQUESTS*r*", Text(all[0], Command + "RnS/DisplayRequest/Label"));
		Assert.Equal("SUGGESTIONS*s*", Text(all[0], Command + "RnS/DisplaySuggestion/Label"));
		CommGUI hostGui = Get<CommGUI>(all[0]);
		Assert.Equal(2, hostGui.allRnS.Count);
		Assert.EndsWith("Need air\n", hostGui.allRnS.Single(r => r.isRequest).label.text);
		// The request filter shows only the request entry.
		Click(all[0], Command + "RnS/DisplayRequest");
		Assert.Equal(new[] { true, false }, hostGui.allRnS.Select(r => r.gameObject.activeSelf));
		// Clicking the suggestion filter twice still shows only suggestions, so the filter does
		// not toggle back.
		Click(all[0], Command + "RnS/DisplaySuggestion");
		Click(all[0], Command + "RnS/DisplaySuggestion");
		Assert.Equal(new[] { false, true }, hostGui.allRnS.Select(r => r.gameObject.activeSelf));
		// The all filter shows both entries again.
		Click(all[0], Command + "RnS/DisplayRnSaLL");
		Assert.Equal(new[] { true, true }, hostGui.allRnS.Select(r => r.gameObject.activeSelf));
		// A member who joins later receives the existing entries and the same markers after
		// publishing.
		Device late = Start("m3");
		Join(late);
		Publish(late, "M3");
		Assert.Equal(2, Get<CommGUI>(late).allRnS.Count);
		Assert.Equal("R & S*r**s*", Text(late, Command + "DisplayRNStab/Label"));
	}
}
