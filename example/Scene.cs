/*
 * Builds the object graph of level 0 for the current device. Root objects are made inactive,
 * components are added, and their fields are wired to each other as an inspector would set them.
 * The roots are then switched on, so every reference is in place before any script wakes. Small
 * helpers each make a named child under a parent and set up one kind of widget. Those names become
 * the paths that Program's Find, type, send and show commands use. The Prefabs root is never
 * activated, so its templates never run.
 */
using System;
using System.IO;
using UnityEngine;

// Level 0, as the engine's scene file builds it: the objects and the inspector fields the scripts use
public static class Scene
{
	public static void Build(int level)
	{
		// The roots are filled while inactive; Awake and OnEnable run once they are switched on
		GameObject ui = Root("UI"), map = Root("Map"), tooltip = Root("Tooltip"), inventory = Root("Inventory"), prefabs = Root("Prefabs");
		// The popup is made before MASTER, so its Start (which hides it) runs before Initor's
		MenuPopUp popUp = Add<MenuPopUp>(ui, "Popup");
		// MASTER is a root of its own; it holds the managers that the other objects point to.
		GameObject master = Root("MASTER");
		master.tag = "MASTER";
		master.AddComponent<NetworkView>();
		// Scripts are listed per object in the order their components were added, so on MASTER
		// NetworkManager comes before CommGUI, GUIManager, Initor and OptionManager.
		NetworkManager netMan = master.AddComponent<NetworkManager>();
		CommGUI comGui = master.AddComponent<CommGUI>();
		GUIManager guiMan = master.AddComponent<GUIManager>();
		Initor initor = master.AddComponent<Initor>();
		OptionManager opMan = master.AddComponent<OptionManager>();
		master.AddComponent<AudioSource>();
		comGui.auMan = master.AddComponent<AudioManager>();
		// Each chained assignment hands one and the same GUIManager, and then one NetworkManager,
		// to all three holders.
		netMan.guiMan = comGui.guiMan = initor.guiMan = guiMan;
		guiMan.netMan = comGui.netMan = initor.netMan = netMan;
		netMan.comGui = comGui;
		comGui.opMan = opMan;
		// UITooltip writes into the UILabel on its own object, so both components must sit on
		// Tooltip.
		tooltip.AddComponent<UILabel>();
		tooltip.AddComponent<UITooltip>();

		// Popup, toast, progress bar and back button
		ui.AddComponent<UICamera>();
		// The only UI root is the UIRoot on UI, held in a one-element array.
		opMan.allUIroot = new[] { ui.AddComponent<UIRoot>() };
		guiMan.popUp = popUp;
		popUp.guiMan = guiMan;
		// The popup hierarchy is Popup/Window/Scale, with BG, Label, OK and Cancel under Scale.
		popUp.popUpGO = Go("Window", popUp.gameObject).transform;
		popUp.popUpScale = Go("Scale", popUp.popUpGO.gameObject).transform;
		popUp.popUpBG = Add<UISprite>(popUp.popUpScale.gameObject, "BG");
		popUp.popUpLabel = Label(popUp.popUpScale.gameObject, "Label");
		// Confirm and Cancel are not Type.Other, so Button leaves their commandString empty.
		popUp.buttOK = Button(popUp.popUpScale.gameObject, "OK", MenuButton.Type.Confirm).transform;
		popUp.buttCancel = Button(popUp.popUpScale.gameObject, "Cancel", MenuButton.Type.Cancel).transform;
		Toast toast = guiMan.toast = Add<Toast>(ui, "Toast");
		toast.toastGO = Go("Window", toast.gameObject).transform;
		toast.toastBG = Add<UISprite>(toast.toastGO.gameObject, "BG");
		toast.toastDisp = Label(toast.toastGO.gameObject, "Label");
		Progress progress = guiMan.progress = Add<Progress>(ui, "Progress");
		progress.allBars = Go("Bars", progress.gameObject).transform;
		progress.bg = Add<UISprite>(progress.allBars.gameObject, "BG").transform;
		progress.fg = Add<UISprite>(progress.allBars.gameObject, "FG").transform;
		progress.fg2 = Add<UISprite>(progress.allBars.gameObject, "FG2").transform;
		guiMan.buttBack = Button(ui, "Back", MenuButton.Type.Back).gameObject;
		MenuTransition menuTransition = guiMan.menuTransition = ui.AddComponent<MenuTransition>();
		menuTransition.guiMan = guiMan;
		menuTransition.guiCam = ui.GetComponent<UICamera>();

		// Menu pages
		GameObject menu = comGui.allMenuGuiRoot = Go("Menu", ui);
		// Home is level 0 with no parent and is the starting current menu. OpenPortal,
		// FindPortals, Options and ForceInput are level 1 under Home, and Command is level 2 under
		// ForceInput.
		MenuPage home = guiMan.currentMenu = Page(menu, "Home", 0, null);
		MenuPage openPortal = Page(menu, "OpenPortal", 1, home), findPortals = Page(menu, "FindPortals", 1, home), options = Page(menu, "Options", 1, home);
		MenuPage forceInput = netMan.forceInputMenu = Page(menu, "ForceInput", 1, home), command = Page(menu, "Command", 2, forceInput);
		initor.versionLabel = Label(home.gameObject, "Version");
		initor.versionCheckUrl = new Uri(Path.Combine(AppContext.BaseDirectory, "version.txt")).AbsoluteUri;
		// The displayed version and the numeric version are both 3.
		initor.currentVersionDisp = "3";
		initor.currentVersion = 3;
		Button(home.gameObject, "OpenPortal", MenuButton.Type.ToMenuButton, openPortal);
		Button(home.gameObject, "FindPortals", MenuButton.Type.ToMenuButton, findPortals);
		Button(home.gameObject, "Options", MenuButton.Type.ToMenuButton, options);
		Button(home.gameObject, "Quit", MenuButton.Type.Quit);
		// The link is set after Button returns, because Button clears commandString for any type
		// other than Other.
		Button(home.gameObject, "Website", MenuButton.Type.InterAppsAction).commandString = "http://portal.example/";

		// Text fields are attached to netMan.allInPut, which already exists by this point.
		InPutBoxes input = netMan.allInPut;
		// The third argument is the label's starting text, such as "Portal Name".
		input.portalName = Label(openPortal.gameObject, "PortalName", "Portal Name");
		input.portalDescr = Label(openPortal.gameObject, "PortalDescr", "Description");
		input.portalPass = Label(openPortal.gameObject, "PortalPass", "Password");
		// Popup makes a label named and titled "Server" and puts the UIPopupList on that same
		// object; the label comes back through the out field.
		input.portalServerPop = Popup(openPortal.gameObject, "Server", out input.portalServer);
		input.portalFactionPop = Popup(openPortal.gameObject, "Faction", out input.portalFaction);
		// An Other button's command is its name, so this one carries "CreateServer".
		Button(openPortal.gameObject, "CreateServer");
		input.portalServerListPop = Popup(findPortals.gameObject, "Server", out input.portalServerList);
		input.portalFactionListPop = Popup(findPortals.gameObject, "Faction", out input.portalFactionList);
		input.portalPassList = Label(findPortals.gameObject, "Password", "Password");
		Button(findPortals.gameObject, "GetServerList");
		Button(findPortals.gameObject, "Connect");
		netMan.portalListGrid = Add<UITable>(findPortals.gameObject, "PortalList").transform;

		// Moving a slider sends the named function, with the value, to MASTER, where the managers
		// live.
		opMan.sliZoom = Slider(options.gameObject, "Zoom", master, "ChangeMapZoomSpeed");
		opMan.sliScale = Slider(options.gameObject, "Scale", master, "ChangeMapObjScaleSpeed");
		opMan.sliUIscale = Slider(options.gameObject, "UIscale", master, "ChangeUIscale");
		Button(options.gameObject, "SetInverseZoom");
		Button(options.gameObject, "SaveOptions");

		input.forceAlias = Label(forceInput.gameObject, "ForceAlias", "Alias");
		input.forceName = Label(forceInput.gameObject, "ForceName", "Name");
		input.forceNumber = Label(forceInput.gameObject, "ForceNumber", "Number");
		input.forceDescr = Label(forceInput.gameObject, "ForceDescr", "Description");
		// Done on ForceInput leads to the Command page and also carries "SyncMyForceInfos". The
		// command is set afterwards, because Button cleared it for ToMenuButton.
		netMan.buttDoneCreateForce = Button(forceInput.gameObject, "Command", MenuButton.Type.ToMenuButton, command).gameObject;
		netMan.buttDoneCreateForce.GetComponent<MenuButton>().commandString = "SyncMyForceInfos";
		Button(forceInput.gameObject, "ActivateObserver");

		// The command page: tabs with their marks, order pad, colour chooser
		GameObject page = command.gameObject, marks = Go("Marks", page);
		netMan.debugText = Label(page, "Debug");
		// Tabs by index are 0 Intel, 1 MapView, 2 Chat and 3 RnS. Slot 1 is filled in the map
		// section and lives under the Map root, not on this page.
		comGui.tabs = new GameObject[4];
		comGui.marks = new GameObject[4];
		comGui.rnsNotification = new UILabel[3];
		string[] tabNames = { "INTEL", "MAP", "CHAT", "RNS" };
		for (int i = 0; i < 4; i++)
		{
			// The buttons are named "DisplayINTELtab", "DisplayMAPtab", "DisplayCHATtab" and
			// "DisplayRNStab". Each tab's mark is a sprite under Marks named after that tab.
			Button(page, "Display" + tabNames[i] + "tab");
			comGui.marks[i] = Add<UISprite>(marks, tabNames[i]).gameObject;
		}
		// This lookup needs DisplayRNStab, which exists only after the loop above. Slots 1 and 2
		// are filled further down.
		comGui.rnsNotification[0] = Label(page.transform.Find("DisplayRNStab").gameObject, "Label", "R & S");
		GameObject intel = comGui.tabs[0] = Go("Intel", page);
		PanelPad pad = intel.AddComponent<PanelPad>();
		intel.AddComponent<UIPanel>();
		// The intel pad lays out its items in a UITable on the same object. Columns are worked out
		// from a 300-unit item width, with a 100-unit top margin and 10 units on the other sides.
		pad.table = intel.AddComponent<UITable>();
		pad.caculateItemColumns = true;
		pad.itemWidth = 300;
		pad.top = 100;
		pad.left = pad.right = pad.bot = 10;
		GameObject chat = comGui.tabs[2] = Go("Chat", page);
		comGui.chatLog = Label(chat, "ChatLog");
		comGui.chatInput = Label(chat, "ChatInput", "Chat");
		// The chat input gets a UIInput, so Program's type command also sets its mText.
		netMan.chatInput = comGui.chatInput.gameObject.AddComponent<UIInput>();
		Button(chat, "SendChat");
		GameObject rns = comGui.tabs[3] = Go("RnS", page);
		comGui.rnsGrid = Add<UITable>(rns, "Grid").transform;
		// Button returns the MenuButton, and its "Label" child carries the notification text.
		comGui.rnsNotification[1] = Label(Button(rns, "DisplayRequest").gameObject, "Label", "REQUESTS");
		comGui.rnsNotification[2] = Label(Button(rns, "DisplaySuggestion").gameObject, "Label", "SUGGESTIONS");
		Button(rns, "DisplayRnSaLL");

		netMan.orderOpenButt = Button(page, "OrderPanelSlide").gameObject;
		netMan.orderPad = Go("OrderPad", page);
		input.orderWhere = Label(netMan.orderPad, "Where", "Where");
		input.orderDo = Label(netMan.orderPad, "Do", "Do");
		input.orderObj = Label(netMan.orderPad, "Objective", "Objective");
		input.orderRequest = Label(netMan.orderPad, "Request", "Request Assistance");
		input.orderSuggest = Label(netMan.orderPad, "Suggest", "Suggestion");
		// Order inputs are held as Where, Do, Objective, Request, Suggest.
		comGui.orderInputs = new[] { input.orderWhere, input.orderDo, input.orderObj, input.orderRequest, input.orderSuggest };
		Button(netMan.orderPad, "OpenColorChooser");
		Button(page, "DisconnectForce");
		comGui.colorChooser = Go("ColorChooser", netMan.orderPad);
		comGui.fColors = new[] { Color.green, Color.yellow, Color.red, Color.blue, new Color(1, 0.5f, 0), new Color(0, 1, 1), new Color(1, 0, 1), Color.white };
		// Eight colours, each with a child named by its index, "0" to "7", under ColorChooser.
		for (int i = 0; i < comGui.fColors.Length; i++) Go(i.ToString(), comGui.colorChooser);
		netMan.NSLogo = Go("NSLogo", page).AddComponent<Animation>();

		// The map: its objects (the MAP tab), its menu and the pinning controls
		GameObject mapView = comGui.mapViewObjectRoot = comGui.tabs[1] = Go("MapView", map);
		comGui.mapCam = Add<Camera>(mapView, "MapCam");
		// The size is half the screen height in pixels, so one world unit is one pixel on this
		// camera.
		comGui.mapCam.orthographicSize = Screen.height / 2;
		comGui.zoomParent = Go("ZoomParent", mapView).transform;
		comGui.panParent = Go("PanParent", mapView).transform;
		comGui.mapDragger = Add<UIDragObject>(mapView, "Drag");
		// Dragging the map moves PanParent, and with it the map texture, every continent and the
		// foe pins.
		comGui.mapDragger.target = comGui.panParent;
		comGui.mapTextureDisp = Add<UITexture>(comGui.panParent.gameObject, "MapTexture");
		// Places come in triples of name, x and y. "Alpha", -200, 100 puts pin Alpha at (-200,
		// 100, 0). The coordinates must be boxed ints, or the cast in Continent throws.
		comGui.indarParent = Continent(comGui, "Indar", out comGui.indarBases, "Alpha", -200, 100, "Bravo", 150, 50, "Charlie", 0, -150);
		comGui.esamirParent = Continent(comGui, "Esamir", out comGui.esamirBases, "Delta", -100, 150, "Echo", 200, -50, "Foxtrot", -150, -120);
		comGui.amerishParent = Continent(comGui, "Amerish", out comGui.amerishBases, "Golf", 0, 150, "Hotel", -220, -40, "India", 180, -160);
		// Only Indar starts visible.
		comGui.esamirParent.gameObject.SetActive(false);
		comGui.amerishParent.gameObject.SetActive(false);
		string[] pins = { "Air", "AMS", "Infantry", "Tank", "WayPoint" };
		// Four foe pins, Air to Tank, with no WayPoint among them. Each is parked at 9999 so it
		// stays out of view until placed.
		comGui.foePinGOs = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			comGui.foePinGOs[i] = MapPin(comGui, comGui.panParent.gameObject, pins[i], i);
			comGui.foePinGOs[i].transform.localPosition = new Vector3(9999, 9999, 9999);
		}
		GameObject mapMenu = comGui.mapViewMenuRoot = Go("MapMenu", map);
		comGui.mapUiCam = Add<Camera>(mapMenu, "MapUiCam");
		comGui.mapUiCam.orthographicSize = Screen.height / 2;
		// Each map button is named after its command.
		foreach (string c in new[] { "PinForceLocation", "PinAirLocation", "PinAMSLocation", "PinInfantryLocation", "PinTankLocation", "PutWayPoints", "EditPinsPos", "ZoomIn", "ZoomOut", "ZoomReset" }) Button(mapMenu, c);
		UIPopupList continents = Add<UIPopupList>(mapMenu, "ContinentList");
		continents.textLabel = continents.gameObject.AddComponent<UILabel>();
		// Choosing a continent sends "ChangeContinent", with the selection, to MASTER.
		continents.eventReceiver = master;
		continents.functionName = "ChangeContinent";
		comGui.debugg = Label(mapMenu, "Debug");
		comGui.mapPinGUI = Go("PinGUI", map);
		Button(comGui.mapPinGUI, "DonePinMap");
		comGui.mapLabel = Label(comGui.mapPinGUI, "MapLabel");
		comGui.trCan = Go("TrashCan", comGui.mapPinGUI).transform;
		comGui.trCan.localPosition = new Vector3(300, -180, 0);
		comGui.trCanBody = Go("Body", comGui.trCan.gameObject).transform;
		comGui.trCanCap = Go("Cap", comGui.trCan.gameObject).transform;

		// Prefabs, templates under the inactive root
		comGui.mapObjectPrefabs = new GameObject[5];
		for (int i = 0; i < 5; i++) comGui.mapObjectPrefabs[i] = MapPin(comGui, prefabs, pins[i], i);
		MapObject wayPoint = comGui.mapObjectPrefabs[4].GetComponent<MapObject>();
		// Only the WayPoint template, index 4, gets a line, stretched 15 times along x.
		wayPoint.wayLine = Go("WayLine", wayPoint.gameObject).transform;
		wayPoint.wayLine.localScale = new Vector3(15, 1, 1);

		ForceIntelPad forcePad = Add<ForceIntelPad>(prefabs, "ForcePad");
		comGui.forcePrefab = forcePad.gameObject;
		forcePad.dAliasName = Label(forcePad.gameObject, "AliasName");
		forcePad.dNumber = Label(forcePad.gameObject, "Number");
		forcePad.dDescr = Label(forcePad.gameObject, "Descr");
		forcePad.dBase = Label(forcePad.gameObject, "Base");
		forcePad.dReqNSugg = Label(forcePad.gameObject, "ReqNSugg");
		forcePad.dStatus = Add<UISprite>(forcePad.gameObject, "Status");
		forcePad.dObj = Add<UISprite>(forcePad.gameObject, "Obj");
		forcePad.bg = Add<UISprite>(forcePad.gameObject, "BG").transform;
		// The background is 300 units wide, the same as the intel pad's itemWidth.
		forcePad.bg.localScale = new Vector3(300, 112, 1);
		forcePad.collida = forcePad.gameObject.AddComponent<BoxCollider>();

		// The marker starts as a map pin with typeIndex 0, so it carries a MapObject as well as a
		// ForceMapViewObject.
		ForceMapViewObject marker = MapPin(comGui, prefabs, "ForceMarker", 0).AddComponent<ForceMapViewObject>();
		comGui.forceMapViewPrefab = marker.gameObject;
		marker.dLabel = Label(marker.gameObject, "Label");
		marker.dStatus = Add<UISprite>(marker.gameObject, "Status");
		marker.dObj = Add<UISprite>(marker.gameObject, "Obj");
		marker.bg = Add<UISprite>(marker.gameObject, "BG");

		PortalPrefab portal = Add<PortalPrefab>(prefabs, "Portal");
		netMan.portalPrefab = portal.gameObject;
		portal.label = Label(portal.gameObject, "Label");
		portal.labelDescr = Label(portal.gameObject, "Descr");
		portal.bg = Add<UISprite>(portal.gameObject, "BG");
		portal.collida = portal.gameObject.AddComponent<BoxCollider>();

		comGui.requestPrefab = RnS(prefabs, "Request");
		comGui.suggestPrefab = RnS(prefabs, "Suggest");

		// The inventory demo
		InvDatabase database = inventory.AddComponent<InvDatabase>();
		// Sword and Shield have models under Prefabs. Boots have no model and an item level range
		// of 5 to 9.
		database.items.Add(new InvBaseItem { id = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, attachment = Go("SwordModel", prefabs) });
		database.items.Add(new InvBaseItem { id = 2, name = "Shield", slot = InvBaseItem.Slot.Shield, attachment = Go("ShieldModel", prefabs) });
		database.items.Add(new InvBaseItem { id = 3, name = "Boots", slot = InvBaseItem.Slot.Boots, minItemLevel = 5, maxItemLevel = 9 });
		GameObject character = Go("Character", inventory);
		InvEquipment equipment = character.AddComponent<InvEquipment>();
		// The character starts with item ids 1 and 2, the sword and the shield.
		character.AddComponent<EquipItems>().itemIDs = new[] { 1, 2 };
		// Only the weapon and shield slots have attachment points.
		Add<InvAttachmentPoint>(character, "Hand").slot = InvBaseItem.Slot.Weapon;
		Add<InvAttachmentPoint>(character, "Arm").slot = InvBaseItem.Slot.Shield;
		Add<EquipRandomItem>(inventory, "EquipRandom").equipment = equipment;
		foreach (InvBaseItem.Slot s in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Boots })
		{
			// The slot objects are named by the enum: "Weapon", "Shield", "Boots".
			UIEquipmentSlot slot = Add<UIEquipmentSlot>(inventory, s.ToString());
			slot.equipment = equipment;
			slot.slot = s;
		}
		UIItemStorage storage = Add<UIItemStorage>(inventory, "Storage");
		for (int i = 0; i < 2; i++)
		{
			// Storage slots are named "0" and "1" and index 0 and 1.
			UIStorageSlot slot = Add<UIStorageSlot>(storage.gameObject, i.ToString());
			slot.storage = storage;
			slot.slot = i;
		}

		// These lists give which pages and panels start on and which start off.
		guiMan.startActiveItem = new[] { home.gameObject };
		guiMan.startInactiveItem = new[] { openPortal.gameObject, findPortals.gameObject, options.gameObject, forceInput.gameObject, command.gameObject, mapView, mapMenu, comGui.mapPinGUI, comGui.trCan.gameObject, comGui.colorChooser };
		// MASTER is switched on first, then UI, Map, Tooltip and Inventory. Prefabs is left out,
		// so its templates never wake.
		foreach (GameObject root in new[] { master, ui, map, tooltip, inventory }) root.SetActive(true);
	}

	/// <summary>
	/// A root starts inactive, so nothing added under it wakes until it is switched on.
	/// </summary>
	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The child is parented under the given object and takes on its active state.
	/// </summary>
	static GameObject Go(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Without a text argument the label starts empty.
	/// </summary>
	static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	// A button is named after its command, or after the page it leads to
	static MenuButton Button(GameObject parent, string name, MenuButton.Type type = MenuButton.Type.Other, MenuPage toMenu = null)
	{
		MenuButton button = Add<MenuButton>(parent, name);
		button.type = type;
		button.toMenuGO = toMenu;
		button.commandString = type == MenuButton.Type.Other ? name : string.Empty;
		return button;
	}

	static MenuPage Page(GameObject parent, string name, int level, MenuPage parentMenu)
	{
		MenuPage page = Add<MenuPage>(parent, name);
		page.level = level;
		// The parent page is held as its GameObject, and as null for Home.
		page.parentMenu = parentMenu == null ? null : parentMenu.gameObject;
		return page;
	}

	static UIPopupList Popup(GameObject parent, string name, out UILabel label)
	{
		label = Label(parent, name, name);
		UIPopupList list = label.gameObject.AddComponent<UIPopupList>();
		list.textLabel = label;
		return list;
	}

	static UISlider Slider(GameObject parent, string name, GameObject receiver, string function)
	{
		UISlider slider = Add<UISlider>(parent, name);
		slider.eventReceiver = receiver;
		slider.functionName = function;
		return slider;
	}

	/// <summary>
	/// The parent is tagged with its own name, such as "IndarParent". The base array holds one
	/// transform per triple, so nine places give three bases.
	/// </summary>
	static Transform Continent(CommGUI comGui, string name, out Transform[] bases, params object[] places)
	{
		GameObject parent = Go(name + "Parent", comGui.panParent.gameObject);
		parent.tag = name + "Parent";
		bases = new Transform[places.Length / 3];
		for (int i = 0; i < bases.Length; i++)
		{
			bases[i] = MapPin(comGui, parent, (string)places[i * 3], 0).transform;
			bases[i].localPosition = new Vector3((int)places[i * 3 + 1], (int)places[i * 3 + 2], 0);
		}
		return parent.transform;
	}

	/// <summary>
	/// Every pin is scaled 20 by 20 and has one owner mark. Its collider and drag start disabled,
	/// so pins cannot be moved until turned on.
	/// </summary>
	static GameObject MapPin(CommGUI comGui, GameObject parent, string name, int typeIndex)
	{
		MapObject pin = Add<MapObject>(parent, name);
		pin.typeIndex = typeIndex;
		pin.comGui = comGui;
		pin.ownerMarks = new[] { Add<UISprite>(pin.gameObject, "Mark") };
		pin.gameObject.AddComponent<BoxCollider>().enabled = false;
		UIDragObject drag = pin.gameObject.AddComponent<UIDragObject>();
		drag.target = pin.transform;
		drag.enabled = false;
		pin.transform.localScale = new Vector3(20, 20, 1);
		return pin.gameObject;
	}

	static GameObject RnS(GameObject parent, string name)
	{
		RnSObject rns = Add<RnSObject>(parent, name);
		rns.label = Label(rns.gameObject, "Label");
		rns.bg = Add<UISprite>(rns.gameObject, "BG");
		rns.upMark = Add<UISprite>(rns.gameObject, "Up");
		rns.downMark = Add<UISprite>(rns.gameObject, "Down");
		// The up and down marks start fully transparent.
		rns.upMark.alpha = rns.downMark.alpha = 0;
		return rns.gameObject;
	}
}
