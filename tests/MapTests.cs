/*
 * Exercises the map through a host and members: pinning force, enemy and waypoint markers with
 * screen presses, sending them with DonePinMap, editing and deleting them, switching continents,
 * zoom and pan, expiry and tooltips. Screen point (400, 240) is the map origin and offsets carry
 * over one to one with y up, so a press at (430, 280) puts a marker at (30, 40). Remote copies are
 * checked on the host's CommGUI after a Run long enough for the RPC to arrive.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : SceneTest
{
	const string Pan = "Map/MapView/PanParent/";

	/// <summary>
	/// Sends a raw map-object string to the other devices, skipping the pin UI, so malformed fields
	/// can be tried.
	/// </summary>
	static void Broadcast(Device d, string info)
	{
		d.Do(() => d.Find("MASTER").GetComponent<NetworkView>().RPC("BroadcastAmapOBJ", RPCMode.Others, info));
		Run(0.1f);
	}

	[Fact]
	public void J16_PressPutsMyMarkerAndNamesNearestBase()
	{
		Device d = Session()[0];
		Press(d, "PinForceLocation", 430, 280);
		Force me = Get<NetworkManager>(d).myForce;
		Assert.Equal(new[] { "30", "40", "Indar" }, new[] { me.fPosX, me.fPosY, me.fContinent });
		Assert.Equal("Indar, SW of Bravo", Text(d, Command + "OrderPad/Where"));
		Assert.Equal("Indar, SW of Bravo", Text(d, "Map/PinGUI/MapLabel"));
		Assert.Equal(new Vector3(30, 40, 0), Get<CommGUI>(d).allMapViewForce.Single().transform.localPosition);
		// A press at offset (150, 50) is expected to give the bare base name with no direction.
		Press(d, "PinForceLocation", 150 + 400, 50 + 240);
		Assert.Equal("Indar, Bravo", me.fBase);
	}

	[Fact]
	public void J16_DragOfMoreThan20PixelsPlacesNothing()
	{
		Device d = Session()[0];
		d.Send("MASTER", "PinForceLocation");
		d.Do(() => Input.mousePosition = new Vector3(400, 240, 0));
		d.Send("MASTER", "StartRegisterPos");
		// Moving 21 px between start and end counts as a drag, so the position stays unset and the
		// prompt remains.
		d.Do(() => Input.mousePosition = new Vector3(421, 240, 0));
		d.Send("MASTER", "EndRegisterPos");
		Assert.Equal("-9999", Get<NetworkManager>(d).myForce.fPosX);
		Assert.Equal("Press on the map to set your Force location", Text(d, "Map/PinGUI/MapLabel"));
	}

	[Fact]
	public void J17_EnemyPinAppearsOnOthersInMyColour()
	{
		Device[] all = Session("m1");
		// The press at (500, 140) is offset (100, -100) from the origin.
		Press(all[1], "PinTankLocation", 500, 140);
		GameObject tank = all[1].Find(Pan + "Tank");
		Assert.Equal(new Vector3(100, -100, 0), tank.transform.localPosition);
		// DonePinMap sends the pin; the host gets a type 3 copy under the Indar parent in the
		// member's colour, while the member's placing marker moves to x 9999 and its own list
		// stays empty.
		all[1].Send("MASTER", "DonePinMap");
		Run(1);
		MapObject pin = Get<CommGUI>(all[0]).allMapObjs.Single();
		Assert.Equal(3, pin.typeIndex);
		Assert.Equal(all[0].Find(Pan + "IndarParent").transform, pin.transform.parent);
		Assert.Equal(new Vector3(100, -100, 0), pin.transform.localPosition);
		Assert.Equal(Get<CommGUI>(all[0]).fColors[1], pin.ownerMarks[0].color);
		Assert.Equal(9999, tank.transform.localPosition.x);
		Assert.Empty(Get<CommGUI>(all[1]).allMapObjs);
	}

	[Fact]
	public void J17_BadBroadcastsAreIgnored()
	{
		Device[] all = Session("m1");
		// Fields are split on "|~|"; a type of 9, a non-numeric type, a type of 4 and a missing
		// last field are each dropped.
		Broadcast(all[1], "id|~|1|~|9|~|Indar|~|5|~|5");
		Broadcast(all[1], "id|~|2|~|x|~|Indar|~|5|~|5");
		Broadcast(all[1], "id|~|3|~|4|~|Indar|~|5|~|5");
		Broadcast(all[1], "id|~|4|~|1|~|Indar|~|5");
		Assert.Empty(Get<CommGUI>(all[0]).allMapObjs);
		// A second broadcast with id 5 moves the existing object to (7, 8) instead of adding
		// another.
		Broadcast(all[1], "id|~|5|~|1|~|Indar|~|5|~|5");
		Broadcast(all[1], "id|~|5|~|1|~|Indar|~|7|~|8");
		Assert.Equal(new Vector3(7, 8, 0), Get<CommGUI>(all[0]).allMapObjs.Single().transform.localPosition);
	}

	// Three waypoints of the member while the host looks at the map
	static MapObject[] WayPoints(Device[] all)
	{
		all[0].Send("MASTER", "DisplayMAPtab");
		// The presses land at offsets (0, 0), (0, 100) and (100, 100), so each leg is 100 long.
		Press(all[1], "PutWayPoints", 400, 240);
		Press(all[1], "PutWayPoints", 400, 340);
		Press(all[1], "PutWayPoints", 500, 340);
		return Get<CommGUI>(all[1]).allMapObjs.ToArray();
	}

	[Fact]
	public void J18_WayPointsAreLinkedHereAndOnOthers()
	{
		Device[] all = Session("m1");
		MapObject[] mine = WayPoints(all);
		// The middle waypoint links back to the first and on to the third; the third waypoint's
		// line runs 100 from (0, 100) to (100, 100).
		Assert.Equal(mine[0].objID, mine[1].prevID);
		Assert.Equal(mine[2].objID, mine[1].nextID);
		Assert.Equal(100, mine[2].wayLine.localScale.y, 3);
		// A prefab holds no scene object, so the waypoint finds CommGUI itself
		all[0].Do(() => Get<CommGUI>(all[0]).mapObjectPrefabs[4].GetComponent<MapObject>().comGui = null);
		all[1].Send("MASTER", "DonePinMap");
		Run(1);
		Assert.DoesNotContain("Exception", Log);
		MapObject[] theirs = Get<CommGUI>(all[0]).allMapObjs.ToArray();
		// The host rebuilds the same ids in the same order and links them by transform, with the
		// same 100-long line.
		Assert.Equal(mine.Select(m => m.objID), theirs.Select(m => m.objID));
		Assert.Equal(theirs[0].transform, theirs[1].prevParent);
		Assert.Equal(theirs[2].transform, theirs[1].nextParent);
		Assert.Equal(100, theirs[1].wayLine.localScale.y, 3);
	}

	[Fact]
	public void J19_DraggedToTrashCanIsGoneEverywhereElseItMoves()
	{
		Device[] all = Session("m1");
		MapObject[] mine = WayPoints(all);
		all[1].Send("MASTER", "DonePinMap");
		// EditPinsPos shows the trash can and makes the pins draggable and clickable.
		all[1].Send("MASTER", "EditPinsPos");
		Run(0.5f);
		Assert.True(Shown(all[1], "Map/PinGUI/TrashCan"));
		Assert.True(mine[2].GetComponent<UIDragObject>().enabled && mine[2].GetComponent<BoxCollider>().enabled);
		// Dragging the third waypoint by (0, -100) moves it from (100, 100) to (100, 0), which the
		// host sees after DonePinMap.
		all[1].Do(() => { mine[2].SendMessage("OnDrag", new Vector2(0, -100)); mine[2].SendMessage("CheckRelease"); });
		all[1].Send("MASTER", "DonePinMap");
		Run(1);
		Assert.Equal(new Vector3(100, 0, 0), Get<CommGUI>(all[0]).allMapObjs[2].transform.localPosition);
		all[1].Send("MASTER", "EditPinsPos");
		// A drag of (200, -180) drops the pin on the trash can; afterwards only the first waypoint
		// remains on both devices, so the second waypoint goes too.
		all[1].Do(() => { mine[2].SendMessage("OnDrag", new Vector2(200, -180)); mine[2].SendMessage("CheckRelease"); });
		Run(0.1f);
		all[1].Send("MASTER", "DonePinMap");
		Run(1);
		foreach (Device d in all) Assert.Equal(new[] { mine[0].objID }, Get<CommGUI>(d).allMapObjs.Select(m => m.objID));
	}

	[Fact]
	public void J20_ContinentListSwitchesMapAndParents()
	{
		Device[] all = Session("m1");
		all[1].Send("MASTER", "PinForceLocation");
		// Selecting Esamir swaps the map texture and shows only the Esamir parent.
		all[1].Do(() => Get<UIPopupList>(all[1], "Map/MapMenu/ContinentList").selection = "Esamir");
		Assert.Equal("map_ Esamir", Get<CommGUI>(all[1]).mapTextureDisp.mainTexture.name);
		Assert.True(Shown(all[1], Pan + "EsamirParent"));
		Assert.False(Shown(all[1], Pan + "IndarParent") || Shown(all[1], Pan + "AmerishParent"));
		// The same centre press now names an Esamir base.
		Press(all[1], "PinForceLocation", 400, 240);
		Assert.Equal("Esamir, SE of Delta", Text(all[1], "Map/PinGUI/MapLabel"));
		all[1].Send("MASTER", "SyncMyForceInfos");
		Run(0.1f);
		// After the sync, the host finds the member's marker by netID under the Esamir parent.
		Transform marker = Get<CommGUI>(all[0]).allMapViewForce.Single(m => m.netID == Get<NetworkManager>(all[1]).myForce.netID).transform;
		Assert.Equal(all[0].Find(Pan + "EsamirParent").transform, marker.parent);
	}

	[Fact]
	public void J21_ZoomStaysInLimitsAndRescalesMap()
	{
		Device d = Session()[0];
		d.Send("MASTER", "DisplayMAPtab");
		CommGUI comGui = Get<CommGUI>(d);
		// ZoomIn gives a raw value of 1.4 and ZoomOut brings it back to 0.8.
		d.Send("MASTER", "ZoomIn");
		Assert.Equal(1.4f, comGui.zoomRawValue, 3);
		d.Send("MASTER", "ZoomOut");
		Assert.Equal(0.8f, comGui.zoomRawValue, 3);
		// A scroll over three seconds settles at 1.1; the zoom parent takes that scale and a base
		// marker gets its inverse, 20 / 1.1, so the marker keeps its size on screen.
		d.Do(() => Input.SetAxis("Mouse ScrollWheel", 1));
		Run(3);
		Assert.Equal(1.1f, comGui.zoomRawValue, 3);
		Assert.Equal(1.1f, comGui.zoomParent.localScale.x, 1);
		Assert.Equal(20 / 1.1f, d.Find(Pan + "IndarParent/Alpha").transform.localScale.x, 3);
		// Two touches 200 px apart, then 400 px apart, pinch the raw value to 4.1.
		d.Do(() => Input.touches = new[] { new Touch { position = new Vector2(300, 240), phase = TouchPhase.Stationary }, new Touch { position = new Vector2(500, 240), phase = TouchPhase.Began } });
		Run(0.02f);
		d.Do(() => Input.touches = new[] { new Touch { position = new Vector2(300, 240), phase = TouchPhase.Stationary }, new Touch { position = new Vector2(700, 240), phase = TouchPhase.Moved } });
		Run(0.02f);
		Assert.Equal(4.1f, comGui.zoomRawValue, 3);
		// Five more ZoomIn steps would pass 6, so the value stops at 6; ZoomReset then returns it
		// to 0.8.
		for (int i = 0; i < 5; i++) d.Send("MASTER", "ZoomIn");
		Assert.Equal(6, comGui.zoomRawValue);
		d.Send("MASTER", "ZoomReset");
		Assert.Equal(0.8f, comGui.zoomRawValue);
		// The touches are cleared so the pinch cannot act on the drag, which then moves the pan
		// parent by exactly (10, -5).
		d.Do(() => Input.touches = new Touch[0]);
		Run(0.02f);
		Vector3 before = comGui.panParent.position;
		d.Send("Map/MapView/Drag", "OnDrag", new Vector2(10, -5));
		Assert.Equal(0, Vector3.Distance(before + new Vector3(10, -5, 0), comGui.panParent.position), 3);
	}

	[Fact]
	public void J21_MapObjectsExpireAfterTenMinutes()
	{
		Device d = Session()[0];
		// Three waypoints at y 240, 290 and 340.
		for (int i = 0; i < 3; i++) Press(d, "PutWayPoints", 400, 240 + 50 * i);
		d.Send("MASTER", "DonePinMap");
		d.Send("MASTER", "DisplayMAPtab");
		// After 599 s all three remain; two seconds later, past 600 s, all are gone. A ZoomIn and
		// a short run come before each count.
		Run(599);
		d.Send("MASTER", "ZoomIn");
		Run(0.1f);
		Assert.Equal(3, Get<CommGUI>(d).allMapObjs.Count);
		Run(2);
		d.Send("MASTER", "ZoomIn");
		Run(0.1f);
		Assert.Empty(Get<CommGUI>(d).allMapObjs);
	}

	[Fact]
	public void J22_TooltipNamesNearestBaseThenClears()
	{
		Device d = Session()[0];
		d.Send("MASTER", "DisplayMAPtab");
		d.Do(() => Input.mousePosition = new Vector3(400 - 190, 240 + 90, 0));
		// The pointer at offset (-190, 90) names the Alpha base.
		d.Send("MASTER", "ShowTooltipOn");
		Assert.Equal(" Alpha ", Text(d, "Tooltip"));
		// The tooltip stays for about two seconds after ShowTooltipOff: it is still set at 1.9 s
		// and empty by 2.1 s.
		d.Send("MASTER", "ShowTooltipOff");
		Run(1.9f);
		Assert.Equal(" Alpha ", Text(d, "Tooltip"));
		Run(0.2f);
		Assert.Equal(string.Empty, Text(d, "Tooltip"));
	}
}
