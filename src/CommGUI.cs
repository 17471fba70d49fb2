/*
 * Runs a touch-friendly GUI with four tabs, a zoomable map of three continents, and a list of
 * requests and suggestions. Force data comes in through DrawNewForce, UpdateExistingForce and
 * RemoveForce, which keep an intel pad, a map marker and request/suggestion entries per network
 * id. Pinning runs StartPinMap, then StartRegisterPos and EndRegisterPos for each tap, then
 * DonePinMap, which broadcasts map objects to peers as "|~|"-separated strings that
 * BroadcastAmapOBJ parses. Update handles wheel and pinch zoom, rescales markers at a limited rate
 * and expires map objects whose timer has passed. zoomRawValue, currentContinent, pinObj and the
 * lists allMapObjs, allMapViewForce and allRnS are shared by nearly every method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommGUI : MonoBehaviour {
	public GUIManager guiMan;
	public NetworkManager netMan;
	/// <summary>
	/// Largest movement in pixels on each axis between press and release that EndRegisterPos still
	/// accepts as a tap; e.g. press (100,100) and release (115,90) is a tap, but release (125,100)
	/// is not.
	/// </summary>
	private int bias = 20;	
	/// <summary>
	/// Index into both tabs and marks: 0 intel, 1 map, 2 chat, 3 requests/suggestions, as set by
	/// the Display*tab methods.
	/// </summary>
	public int currentTab = 0;
	public GameObject[] tabs;
	public GameObject[] marks;
	public UILabel chatLog;
	public UILabel chatInput;
	public GameObject forcePrefab;
	/// <summary>
	/// Flipped by OrderPanelSlide; while true, every tab is hidden.
	/// </summary>
	private bool orderPanelOut = false;
	public UILabel[] orderInputs;
	
	public Camera mapCam;
	public Camera mapUiCam;
	public GameObject allMenuGuiRoot;
	public GameObject mapViewObjectRoot;
	public GameObject mapViewMenuRoot;
	public GameObject mapPinGUI;
	public Transform[] indarBases;
	public Transform[] esamirBases;
	public Transform[] amerishBases;
	/// <summary>
	/// Picks which base array and which parent transform pins, rescaling and nearest-base lookups
	/// use; only "Indar", "Esamir" and "Amerish" match any branch.
	/// </summary>
	public string currentContinent = "Indar";
	public List<ForceMapViewObject> allMapViewForce = new List<ForceMapViewObject>();
	/// <summary>
	/// objID of the last waypoint placed; the next waypoint stores it as prevID, and the stored
	/// waypoint gets the new one as nextID.
	/// </summary>
	private string recentWayPointID = string.Empty;
	
	/// <summary>
	/// Pin mode: -99 none, 0 to 3 enemy pin kinds (also indexes into foePinGOs), 4 waypoint, 99 own
	/// force location, 88 edit/drag.
	/// </summary>
	public int pinObj = -99;
	
	private Vector2 startPos;
	private Vector3 pinPosChosen;
	/// <summary>
	/// One reusable pin per enemy kind; a local x below 9000 marks a placed pin that
	/// SendMapOBJStoAll has not yet sent, and it parks the pin at 9999 after sending.
	/// </summary>
	public GameObject[] foePinGOs;
	public GameObject[] mapObjectPrefabs;
	public GameObject forceMapViewPrefab;
	public UILabel mapLabel;
	public UITexture mapTextureDisp;
	public UILabel debugg;
	
	/// <summary>
	/// Time.time before which the next rescale pass waits; spacing comes from opMan.objScaleSpeed.
	/// </summary>
	private float nextBasesScale = 0;
	public bool basesNeedScale = false;	
	/// <summary>
	/// pinchFactor turns a change in finger distance (pixels) into a zoom step, and pinchMin is the
	/// dead zone below which the step is ignored.
	/// </summary>
	public float pinchFactor = 0.05f;
	public float pinchMin = 0.1f;
	/// <summary>
	/// Target map scale, always clamped to 0.8..6 after each change; zoomParent's real scale eases
	/// toward it in Update.
	/// </summary>
	public float zoomRawValue = 1;
	public UIDragObject mapDragger;
	public Vector2 zoomPos;
	/// <summary>
	/// Finger distance in pixels at the last pinch sample, and the scaled change since that sample.
	/// </summary>
	private float lastTdist = 0;
	private float tDistDelta = 0;
	public Transform zoomParent;
	public Transform panParent;
	/// <summary>
	/// True while zoomParent's scale is still easing toward zoomRawValue.
	/// </summary>
	public bool isZooming = false;
	public OptionManager opMan;
	public List<MapObject> allMapObjs = new List<MapObject>();
	public Transform indarParent;	
	public Transform esamirParent;	
	public Transform amerishParent;	
	public GameObject colorChooser;
	public Color[] fColors;
	public Transform trCan;
	public Transform trCanBody;
	public Transform trCanCap;

	public AudioManager auMan;
	public GameObject requestPrefab;
	public GameObject suggestPrefab;
	public Transform rnsGrid;
	public List<RnSObject> allRnS = new List<RnSObject>();
	public UILabel[] rnsNotification;
	private bool firstRnSDisplay = true;
	
	/// <summary>
	/// Keeps the screen awake and restricts autorotation to landscape.
	/// </summary>
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
	
	void ChangeTab () {
		// Shows only the tab and mark at currentTab; marks needs at least as many entries as tabs.
		for (int i = 0; i < tabs.Length; i++) {
			if(i == currentTab) {
				tabs[i].SetActive(true);
				marks[i].SetActive(true);
			} else {
				tabs[i].SetActive(false);
				marks[i].SetActive(false);
			}
		}
	}
	
	public void DisplayINTELtab () {
		mapViewMenuRoot.SetActive(false);
		currentTab = 0;
		ChangeTab();
	}
	
	public void DisplayMAPtab () {
		mapViewMenuRoot.SetActive(true);
		currentTab = 1;
		ChangeTab();
	}
	
	public void DisplayCHATtab () {
		mapViewMenuRoot.SetActive(false);
		currentTab = 2;
		ChangeTab();
		// The chat log wraps 130 pixels short of the screen width, recomputed each time the chat
		// tab opens.
		chatLog.lineWidth = Screen.width - 130;
	}
	
	public void DisplayRNStab () {
		mapViewMenuRoot.SetActive(false);
		currentTab = 3;
		ChangeTab();
	}
	
	/// <summary>
	/// The intel pad and map marker for this id are destroyed and removed right away; the break
	/// after Remove is needed because the list just changed under the foreach.
	/// </summary>
	public void RemoveForce (string id) {
		foreach(ForceIntelPad fip in allForcesIntelPad) {
			if(fip.netID == id) {
				Destroy(fip.gameObject);
				allForcesIntelPad.Remove(fip);
				break;
			}
		}
		
		foreach(ForceMapViewObject fmvo in allMapViewForce) {
			if(fmvo.netID == id) {
				Destroy(fmvo.gameObject);
				allMapViewForce.Remove(fmvo);
				break;
			}
		}
		
		// Owned map objects and request/suggestion entries are only marked "none" here, because
		// removing them inside these foreach loops would break enumeration; CleanUpObjects drops
		// them from the lists afterwards.
		foreach(MapObject mo in allMapObjs) {
			if(mo.ownerID == id) {
				mo.ownerID = "none";
				Destroy(mo.gameObject);
			}
		}
		
		foreach(RnSObject rs in allRnS) {
			if(rs.ownerID == id) {
				rs.ownerID = "none";
				Destroy(rs.gameObject);
			}
		}
		
		CleanUpObjects();
		CheckNotification();
	}
	
	/// <summary>
	/// Rebuilds both lists with only the entries whose ownerID is not "none", so nothing is removed
	/// from a list while it is being enumerated.
	/// </summary>
	public void CleanUpObjects () {
		List<MapObject> keptMapObjs = new List<MapObject>();
		List<RnSObject> keptRnS = new List<RnSObject>();
		foreach(MapObject mo in allMapObjs) {
			if(mo.ownerID != "none") {
				keptMapObjs.Add(mo);
			} else {
				Destroy(mo);
			}
		}
		
		foreach(RnSObject rs in allRnS) {
			if(rs.ownerID != "none") {
				keptRnS.Add(rs);
			} else {
				Destroy(rs);	
			}
		}
		
		// Clear empties the old list object itself, so any other reference to it sees an empty
		// list before the field is pointed at the kept list.
		allMapObjs.Clear();
		allMapObjs = keptMapObjs;

		allRnS.Clear();
		allRnS = keptRnS;
	}
	
	/// <summary>
	/// One intel pad per known force, matched by netID.
	/// </summary>
	public List<ForceIntelPad> allForcesIntelPad = new List<ForceIntelPad>();
	/// <summary>
	/// Builds a new force's intel pad under the intel tab and its map marker under the continent
	/// parent, then creates any request or suggestion entry it carries.
	/// </summary>
	public void DrawNewForce (Force f) {
		GameObject tGo = Instantiate(forcePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		ForceIntelPad fip = tGo.GetComponent("ForceIntelPad") as ForceIntelPad;
		fip.transform.parent = tabs[0].transform;
		fip.transform.localScale = new Vector3(1,1,1);
        fip.UpdatePadInfo(f);
		allForcesIntelPad.Add(fip);
		
		// The pad draws itself at once only when the intel tab is showing.
		if(tabs[0].activeSelf)
			fip.DrawForceIntelPad();
		
		GameObject tGo2;
		tGo2 = Instantiate(forceMapViewPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		// If the continent matches none of the three names, the marker keeps no parent.
		if(f.fContinent == "Indar")
			tGo2.transform.parent = indarParent;
		if(f.fContinent == "Esamir")
			tGo2.transform.parent = esamirParent;
		if(f.fContinent == "Amerish")
			tGo2.transform.parent = amerishParent;
		
		ForceMapViewObject fmvo = tGo2.GetComponent("ForceMapViewObject") as ForceMapViewObject;
		fmvo.UpdateMapViewGOInfo(f);
		allMapViewForce.Add(fmvo);
		
		// The marker is scaled to the current zoom so it matches markers already on the map;
		// DontRequireReceiver avoids an error if nothing handles Scale.
		tGo2.SendMessage("Scale", zoomRawValue, SendMessageOptions.DontRequireReceiver);
		
		DrawRnS(false, f);
		DrawRnS(true, f);
	}
	
	/// <summary>
	/// Refreshes an existing force's pad and marker, reparents the marker in case its continent
	/// changed, repaints owned map objects and refreshes its request/suggestion entries; a netID
	/// with no pad or marker gets none created here.
	/// </summary>
	public void UpdateExistingForce (Force f) {
		foreach(ForceIntelPad fip in allForcesIntelPad) {
			if(fip.netID == f.netID) {
				fip.UpdatePadInfo(f);
				break;
			}
		}
		
		foreach(ForceMapViewObject fmvo in allMapViewForce) {
			if(fmvo.netID == f.netID) {
				if(f.fContinent == "Indar")
					fmvo.transform.parent = indarParent;
				if(f.fContinent == "Esamir")
					fmvo.transform.parent = esamirParent;
				if(f.fContinent == "Amerish")
					fmvo.transform.parent = amerishParent;
				
				fmvo.UpdateMapViewGOInfo(f);
				fmvo.SendMessage("Scale", zoomRawValue, SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
	
		foreach(MapObject mo in allMapObjs) {
			if(mo.ownerID == f.netID) {
				mo.PaintOwnerColor(f.fColr);
			}
		}
		
		DrawRnS(false, f);
		DrawRnS(true, f);
	}
	
	/// <summary>
	/// Opening hides every tab and the map menu. Closing pushes this player's force info through
	/// netMan.SyncMyForceInfos, reopens the tab whose mark is still active (marks stay untouched
	/// while the panel is out), and clears pin mode.
	/// </summary>
	private void OrderPanelSlide () {
		orderPanelOut = !orderPanelOut;
		
		if(orderPanelOut) {
			foreach(GameObject go in tabs) {
				go.SetActive(false);
			}
			mapViewMenuRoot.SetActive(false);
		} else {
			netMan.SyncMyForceInfos();
			if(marks[0].activeSelf) //intel tab
				DisplayINTELtab();
			if(marks[1].activeSelf) {//map tab
				DisplayMAPtab();
				mapViewMenuRoot.SetActive(true);
			}
			if(marks[2].activeSelf) //chat tab
				DisplayCHATtab();
			if(marks[3].activeSelf) //rns tab
				DisplayRNStab();
			pinObj = -99;
		}
	}
	
	/// <summary>
	/// Mode 99: the next tap moves this player's force marker and names the nearest base.
	/// </summary>
	public void PinForceLocation () {
		pinObj = 99;
		StartPinMap();
		mapLabel.text = "Press on the map to set your Force location";
	}
	
	public void PinAirLocation () {
		// Modes 0 to 3 index foePinGOs directly, so that array needs at least four entries.
		pinObj = 0;
		StartPinMap();
		mapLabel.text = "Press on Map to pin enemy's Air location";
	}
	
	public void PinAMSLocation () {
		pinObj = 1;
		StartPinMap();
		mapLabel.text = "Press on Map to pin enemy's AMS location";
	}
	
	public void PinInfantryLocation () {
		pinObj = 2;
		StartPinMap();
		mapLabel.text = "Press on Map to pin enemy's Infantry Nest location";
	}
	
	public void PinTankLocation () {
		pinObj = 3;
		StartPinMap();
		mapLabel.text = "Press on Map to pin enemy's Vehicle location";
	}
	
	public void PutWayPoints () {
		// Mode 4: each tap adds a waypoint chained to the previous one.
		pinObj = 4;
		StartPinMap();
		mapLabel.text = "Press on Map to pin WayPoints";
	}
	
	/// <summary>
	/// Mode 88 has no tap branch in EndRegisterPos; own objects are made draggable by StartPinMap,
	/// and the trash can shown here is what CheckRemoveMapObj tests for.
	/// </summary>
	public void EditPinsPos () {
		pinObj = 88;
		StartPinMap();
		mapLabel.text = "Drag Object to change its position, or drag to trash can to remove";
		trCan.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Camera depth 2 draws the map above the menu camera while pinning.
	/// </summary>
	public void StartPinMap () {
		allMenuGuiRoot.SetActive(false);
		mapCam.depth = 2;
		mapViewObjectRoot.SetActive(true);
		mapViewMenuRoot.SetActive(true);
		mapPinGUI.SetActive(true);
		
		// Text typed into the order fields is copied into myForce before the map takes over, and
		// this player's marker is refreshed with it.
		netMan.myForce.fDo = netMan.allInPut.orderDo.text;
		netMan.myForce.fObj = netMan.allInPut.orderObj.text;
		netMan.myForce.fRequest = netMan.allInPut.orderRequest.text;
		
		int indexCounter = -99;
		for(int i = 0; i < allMapViewForce.Count; i++) {
			if(allMapViewForce[i].netID == netMan.myForce.netID) {
				indexCounter = i;
				break;
			}
		}
		
		if(indexCounter >= 0)
			allMapViewForce[indexCounter].UpdateMapViewGOInfo(netMan.myForce);		
		
		// Only this player's own map objects get collider and drag enabled, so other forces'
		// objects stay fixed.
		foreach(MapObject mapO in allMapObjs) {
			if(mapO.ownerID == netMan.myForce.netID) {
				(mapO.GetComponent("BoxCollider") as BoxCollider).enabled = true;
				(mapO.GetComponent("UIDragObject") as UIDragObject).enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Undoes StartPinMap. Map objects stay visible only if the map tab's mark is active, dragging
	/// on own objects is switched off again, and everything is broadcast. basesNeedScale asks the
	/// next Update for a rescale pass.
	/// </summary>
	public void DonePinMap () {
		trCan.gameObject.SetActive(false);
		mapLabel.text = string.Empty;
		// The next waypoint placed starts a new chain with prevID "none".
		recentWayPointID = "none";
		mapCam.depth = 0;
		mapViewMenuRoot.SetActive(false);
		mapPinGUI.SetActive(false);
		mapViewObjectRoot.SetActive(false);
		allMenuGuiRoot.SetActive(true);
		
		if(marks[1].activeSelf)
			mapViewObjectRoot.SetActive(true);
		
		foreach(MapObject mapO in allMapObjs) {
			if(mapO.ownerID == netMan.myForce.netID) {
				(mapO.GetComponent("BoxCollider") as BoxCollider).enabled = false;
				(mapO.GetComponent("UIDragObject") as UIDragObject).enabled = false;
			}
		}
		
		SendMapOBJStoAll();
		basesNeedScale = true;
	}
	
	/// <summary>
	/// Must run on press, before EndRegisterPos on release, which measures movement from this
	/// point.
	/// </summary>
	public void StartRegisterPos () {
		startPos = Input.mousePosition;
	}
	
	public void EndRegisterPos () {

		if (Mathf.Abs(Input.mousePosition.x - startPos.x) < bias) {
			if (Mathf.Abs(Input.mousePosition.y - startPos.y) < bias) {
				// Screen tap converted to map-world coordinates through mapCam.
				pinPosChosen = mapCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
				if(pinObj == 0 || pinObj == 1 || pinObj == 2 || pinObj == 3) {
					// Re-pinning an enemy kind just moves its single pin, replacing the earlier
					// spot, painted in this player's colour.
					foePinGOs[pinObj].transform.position = pinPosChosen;
					(foePinGOs[pinObj].GetComponent("MapObject") as MapObject).PaintOwnerColor(netMan.myForce.fColr);
					foePinGOs[pinObj].SendMessage("Scale", zoomRawValue);
				}
				
				if(pinObj == 4) {//place way point
					Transform goObj = (Instantiate(mapObjectPrefabs[pinObj], pinPosChosen, Quaternion.identity) as GameObject).transform;
					if(currentContinent == "Indar")
						goObj.parent = indarParent;
					if(currentContinent == "Esamir")
						goObj.parent = esamirParent;
					if(currentContinent == "Amerish")
						goObj.parent = amerishParent;
					
					goObj.SendMessage("Scale", zoomRawValue);
					MapObject m = goObj.GetComponent("MapObject") as MapObject;
					m.PaintOwnerColor(netMan.myForce.fColr);
					m.ownerID = netMan.myForce.netID;
					// objID is a random float in -9999..9999 written as text; BroadcastAmapOBJ and
					// RemoveMapObj treat any two objects with the same owner and objID as one
					// object.
					m.objID = string.Empty + Random.Range(-9999f, 9999f);
					m.typeIndex = 4;
					m.comGui = this;
					m.prevID = recentWayPointID;
					
					m.AddTrashCan(trCanBody, trCanCap);
					// Links the previous waypoint forward to this one; tapping A, B, C gives
					// A.next=B, B.prev=A, B.next=C, C.prev=B.
					for(int i = 0; i < allMapObjs.Count; i++) {
						if(allMapObjs[i].ownerID == netMan.myForce.netID
						   && allMapObjs[i].objID == recentWayPointID) {
							allMapObjs[i].nextID = m.objID;
							break;
						}
					}
					recentWayPointID = m.objID;
					
					m.FindOthers();
					m.UpdateWayLines();
					allMapObjs.Add(m);
				}
				
				if(pinObj == 99) {//my force location
					// Reuses this player's marker if one exists, otherwise creates it at the
					// tapped point.
					int indexCounter = -99;
					for(int i = 0; i < allMapViewForce.Count; i++) {
						if(allMapViewForce[i].netID == netMan.myForce.netID) {
							indexCounter = i;
							break;
						}
					}
					
					if(indexCounter < 0) {
						GameObject tGo = Instantiate(forceMapViewPrefab, pinPosChosen, Quaternion.identity) as GameObject;
						if(currentContinent == "Indar")
							tGo.transform.parent = indarParent;
						if(currentContinent == "Esamir")
							tGo.transform.parent = esamirParent;
						if(currentContinent == "Amerish")
							tGo.transform.parent = amerishParent;
						
						ForceMapViewObject fmvo = tGo.GetComponent("ForceMapViewObject") as ForceMapViewObject;
						// The marker is parented before localPosition is read, so fPosX and fPosY
						// are relative to the continent parent; local (123.6, -40.2) is stored as
						// "124" and "-40".
						netMan.myForce.fPosX = string.Empty + Mathf.RoundToInt(tGo.transform.localPosition.x);
						netMan.myForce.fPosY = string.Empty + Mathf.RoundToInt(tGo.transform.localPosition.y);
						netMan.myForce.fContinent = currentContinent;
						fmvo.UpdateMapViewGOInfo(netMan.myForce);
						allMapViewForce.Add(fmvo);
						tGo.SendMessage("Scale", zoomRawValue);
					} else {
						allMapViewForce[indexCounter].transform.position = pinPosChosen;
						netMan.myForce.fPosX = string.Empty + Mathf.RoundToInt(allMapViewForce[indexCounter].transform.localPosition.x);
						netMan.myForce.fPosY = string.Empty + Mathf.RoundToInt(allMapViewForce[indexCounter].transform.localPosition.y);
						netMan.myForce.fContinent = currentContinent;
						allMapViewForce[indexCounter].UpdateMapViewGOInfo(netMan.myForce);
						allMapViewForce[indexCounter].SendMessage("Scale", zoomRawValue);
					}
					
					// Nearest base by straight-line distance among the current continent's bases;
					// any base closer than 99999 beats the start value.
					Transform closestTR = null;
					float tDIST = 99999;
					
					if(currentContinent == "Indar") {
						foreach(Transform baseTR in indarBases) {
							float tempF = Vector3.Distance(pinPosChosen, baseTR.position);
							if(tempF < tDIST) {
								closestTR = baseTR;
								tDIST = tempF;
							}
						}
					}
					
					if(currentContinent == "Esamir") {
						foreach(Transform baseTR in esamirBases) {
							float tempF = Vector3.Distance(pinPosChosen, baseTR.position);
							if(tempF < tDIST) {
								closestTR = baseTR;
								tDIST = tempF;
							}
						}				
					}
					
					if(currentContinent == "Amerish") {
						foreach(Transform baseTR in amerishBases) {
							float tempF = Vector3.Distance(pinPosChosen, baseTR.position);
							if(tempF < tDIST) {
								closestTR = baseTR;
								tDIST = tempF;
							}
						}				
					}
					
					// Compass direction of the pin from the base, with a 0.1 dead band per axis.
					// Base (0,0) and pin (0.5,0.05): y is within the band and the base is west of
					// the pin, giving "E of "; pin (0.5,0.5) gives "NE of "; both within the band
					// gives just the base name.
					string direc = string.Empty;
					if(closestTR.position.y < pinPosChosen.y - 0.1f)
						direc = "N";
					else if(closestTR.position.y > pinPosChosen.y + 0.1f)
						direc = "S";
					
					if(closestTR.position.x < pinPosChosen.x - 0.1f)
						direc += "E";
					else if(closestTR.position.x > pinPosChosen.x + 0.1f)
						direc += "W";
				
					if(direc != string.Empty)
						direc += " of ";
					
					// The same location text goes into the first order field, the map label and
					// myForce.fBase.
					string locString = currentContinent + ", " + direc + closestTR.name;
					orderInputs[0].text = locString;
					mapLabel.text = locString;
					netMan.myForce.fBase = locString;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the continent and loads its texture from Resources as "map_ " plus the name; an unknown
	/// name still sets both but leaves all three parents' active states unchanged.
	/// </summary>
	public void ChangeContinent (string cont) {
		currentContinent = cont;
		mapTextureDisp.mainTexture = Resources.Load("map_ "+cont) as Texture;
		if(cont == "Indar") {
			indarParent.gameObject.SetActive(true);
			esamirParent.gameObject.SetActive(false);
			amerishParent.gameObject.SetActive(false);
		}			 
		
		if(cont == "Esamir") {
			indarParent.gameObject.SetActive(false);
			esamirParent.gameObject.SetActive(true);
			amerishParent.gameObject.SetActive(false);
		}	
		
		if(cont == "Amerish") {
			indarParent.gameObject.SetActive(false);
			esamirParent.gameObject.SetActive(false);
			amerishParent.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// All map input and scaling runs only while the map object root is active.
	/// </summary>
	void Update () {			
		if(mapViewObjectRoot.activeSelf) {
			float scroll = Input.GetAxis("Mouse ScrollWheel");
			if(scroll != 0) {
				// With zoom 1, wheel 0.1 and mapZoomSpeed 5 the target becomes 1.5; zoomPos is
				// placed under the cursor so scaling centres there.
				zoomRawValue += scroll * opMan.mapZoomSpeed;
				zoomRawValue = Mathf.Clamp(zoomRawValue, 0.8f, 6);
				zoomPos = mapCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,0));
				
				basesNeedScale = true;
				isZooming = true;
			} 			
			
			// With one or no touches, drag panning is back on and the pinch step is cleared; with
			// two or more, panning is off so fingers only pinch.
			if(Input.touchCount <= 1) {
				mapDragger.enabled = true;
				tDistDelta = 0;
			} 
			
			if(Input.touchCount > 1) {
				mapDragger.enabled = false;
				Touch touch0 = Input.GetTouch(0);
				Touch touch1 = Input.GetTouch(1);
				
				// When the second finger lands or both fingers rest, lastTdist is reset so the
				// next move measures from here rather than from a stale distance.
				if(touch1.phase == TouchPhase.Began ||
				   (touch0.phase == TouchPhase.Stationary && touch1.phase == TouchPhase.Stationary)) {
					tDistDelta = 0;
					lastTdist = Vector2.Distance(touch0.position, touch1.position);
					if(touch1.phase == TouchPhase.Began)
						zoomPos = mapCam.ScreenToWorldPoint(new Vector3(touch1.position.x, touch1.position.y, 0));
				}
				
				if(touch1.phase == TouchPhase.Moved ||
				   touch0.phase == TouchPhase.Moved) {
					// Fingers closing gives a positive step that lowers zoom: 300 px to 260 px
					// with pinchFactor 0.05 is a step of 2, above pinchMin 0.1, so zoom drops by 2
					// times mapZoomSpeed. Spreading zooms in.
					tDistDelta = (lastTdist - Vector2.Distance(touch0.position, touch1.position)) * pinchFactor;
					lastTdist = Vector2.Distance(touch0.position, touch1.position);
					debugg.text = string.Empty + zoomRawValue;
					if(Mathf.Abs(tDistDelta) > pinchMin) {
						zoomRawValue -= tDistDelta * opMan.mapZoomSpeed;
						zoomRawValue = Mathf.Clamp(zoomRawValue, 0.8f, 6);
						basesNeedScale = true;
						isZooming = true;
					} 
				}
			}
						
			// Rescaling runs at most once per opMan.objScaleSpeed seconds, however often
			// basesNeedScale is set.
			if(basesNeedScale && Time.time > nextBasesScale) {
				nextBasesScale = Time.time + opMan.objScaleSpeed;
				basesNeedScale = false;
				if(currentContinent == "Indar") {
					foreach(Transform baseTR in indarBases) {
						baseTR.SendMessage("Scale", zoomRawValue);
					}
				}
				
				if(currentContinent == "Esamir") {
					foreach(Transform baseTR in esamirBases) {
						baseTR.SendMessage("Scale", zoomRawValue);
					}				
				}
				
				if(currentContinent == "Amerish") {
					foreach(Transform baseTR in amerishBases) {
						baseTR.SendMessage("Scale", zoomRawValue);
					}				
				}
				
				foreach(GameObject foePin in foePinGOs) {
					foePin.SendMessage("Scale", zoomRawValue);
				}
				
				foreach(ForceMapViewObject fmvo in allMapViewForce) {
					fmvo.SendMessage("Scale", zoomRawValue, SendMessageOptions.DontRequireReceiver);
				}
				
				// Map objects whose timer has passed are destroyed and removed; i-- keeps the loop
				// on the element that slid into this slot. Expiry is only checked during these
				// passes, and BroadcastAmapOBJ pushes timers forward through UpdateTimer.
				for(int i = 0; i < allMapObjs.Count; i++) {
					if(Time.time > allMapObjs[i].timer) {
						Destroy(allMapObjs[i].gameObject);
						allMapObjs.Remove(allMapObjs[i]);
						i--;
					} else
						allMapObjs[i].Scale(zoomRawValue);
				}
			} 
			
			// panParent is hung under zoomParent, which sits at zoomPos, so scaling pivots there.
			// Each frame covers deltaTime*20 of the gap, about a third at 60 fps. Within 0.05 of
			// the target, panParent returns to the map root and zooming ends.
			if(isZooming) {
				if(Mathf.Abs(zoomParent.localScale.x - zoomRawValue) > 0.05f) {
					zoomParent.position = zoomPos;
					panParent.parent = zoomParent;
					zoomParent.localScale = new Vector3(Mathf.Lerp(zoomParent.localScale.x, zoomRawValue, Time.deltaTime * 20), 
					                                    Mathf.Lerp(zoomParent.localScale.y, zoomRawValue, Time.deltaTime * 20),
					                                    1);
				} else {
					panParent.parent = mapViewObjectRoot.transform;
					isZooming = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Zooms around screen centre by 1.4 times: 1 becomes 1.4, and 5 becomes 7, clamped to 6.
	/// </summary>
	public void ZoomIn () {
		zoomPos = mapCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
		zoomRawValue = zoomRawValue * 1.4f;
		zoomRawValue = Mathf.Clamp(zoomRawValue, 0.8f, 6);
		basesNeedScale = true;
		isZooming = true;
	}
		
	/// <summary>
	/// Zooms out around screen centre by 0.4 times: 3 becomes 1.2, and 1.5 becomes 0.6, clamped to
	/// 0.8.
	/// </summary>
	public void ZoomOut () {
		zoomPos = mapCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
		zoomRawValue = zoomRawValue * 0.4f;
		zoomRawValue = Mathf.Clamp(zoomRawValue, 0.8f, 6);
		basesNeedScale = true;
		isZooming = true;		
	}
	
	/// <summary>
	/// Returns to the minimum scale 0.8 around screen centre.
	/// </summary>
	public void ZoomReset () {
		zoomPos = mapCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
		zoomRawValue = 0.8f;
		basesNeedScale = true;
		isZooming = true;
	}
	
	/// <summary>
	/// Message fields are owner, objID, type, continent, rounded local x and y, plus prevID and
	/// nextID for waypoints. The continent field is whatever currentContinent is at send time.
	/// </summary>
	public void SendMapOBJStoAll () {
		foreach(GameObject foePin in foePinGOs) {
			if(foePin.transform.localPosition.x < 9000) {
				MapObject mo = foePin.GetComponent("MapObject") as MapObject;
				string infoSend = string.Empty;
				// Enemy pins get a fresh objID on every send and are parked afterwards, so
				// receivers create a new object for each sighting.
				string objID = string.Empty +  Random.Range(-9999f,  9999f);
				infoSend = infoSend + netMan.myForce.netID + "|~|" + 
										objID + "|~|" +
										mo.typeIndex + "|~|" +
										currentContinent + "|~|" +
										Mathf.RoundToInt(mo.transform.localPosition.x) + "|~|" +
										Mathf.RoundToInt(mo.transform.localPosition.y);
				// RPCMode.Others means the sender does not run BroadcastAmapOBJ itself.
				networkView.RPC("BroadcastAmapOBJ", RPCMode.Others, infoSend);
				foePin.transform.localPosition = new Vector3(9999f, 9999f, 9999f);
			}
		}
		
		// Own objects keep their objID, so resending them moves the receivers' copies and
		// refreshes their timers instead of duplicating them.
		foreach(MapObject mo in allMapObjs) {
			if(mo.ownerID == netMan.myForce.netID) {
				string infoSend = string.Empty;
				infoSend = infoSend + mo.ownerID + "|~|" + 
									 mo.objID + "|~|" +
									 mo.typeIndex + "|~|" +
									 currentContinent + "|~|" +
									 Mathf.RoundToInt(mo.transform.localPosition.x)  + "|~|" +
									 Mathf.RoundToInt(mo.transform.localPosition.y);
				if(mo.typeIndex == 4)
					infoSend = infoSend + "|~|" + mo.prevID + "|~|" + mo.nextID;
										
				networkView.RPC("BroadcastAmapOBJ", RPCMode.Others, infoSend);			
			}
		}
	}
	
	/// <summary>
	/// Messages with fewer than six fields are dropped.
	/// </summary>
	[RPC]
	void BroadcastAmapOBJ (string infoGet, NetworkMessageInfo netInfo) {
		string[] tempStringContainer = infoGet.Split(new string[] {"|~|"}, System.StringSplitOptions.None);
		if(tempStringContainer.Length < 6)
			return;
		
		bool newCreate = false;
		for(int i = 0; i < allMapObjs.Count; i++) {
			if(allMapObjs[i].ownerID == tempStringContainer[0]
			   && allMapObjs[i].objID == tempStringContainer[1]) {
				
				allMapObjs[i].transform.localPosition = new Vector3(float.Parse(tempStringContainer[4]),
				                                                    float.Parse(tempStringContainer[5]),
				                                                    0);
				allMapObjs[i].UpdateTimer();
				if(tempStringContainer[2] == string.Empty+4)
					allMapObjs[i].UpdateWayLines();
				
				// newCreate is set when an existing object matched; creation below runs only when
				// it stays false.
				newCreate = true;
				break;
			}
		}
		
		if(!newCreate) {
			int tempTypeIndex;
			// The type must parse and index into mapObjectPrefabs, and waypoints need eight fields
			// for prevID and nextID, or nothing is created.
			if(!int.TryParse(tempStringContainer[2], out tempTypeIndex)
			   || tempTypeIndex < 0 || tempTypeIndex >= mapObjectPrefabs.Length)
				return;
			if(tempTypeIndex == 4 && tempStringContainer.Length < 8)
				return;
			
			Transform goObj = (Instantiate(mapObjectPrefabs[tempTypeIndex], Vector3.zero, Quaternion.identity) as GameObject).transform;			
			if(tempStringContainer[3] == "Indar")
				goObj.parent = indarParent;
			if(tempStringContainer[3] == "Esamir")
				goObj.parent = esamirParent;
			if(tempStringContainer[3] == "Amerish")
				goObj.parent = amerishParent;
			
			// Parenting keeps world scale, so localScale is reset to 1; position is then set in
			// local space, matching the local coordinates the sender rounded.
			goObj.localScale = new Vector3(1,1,1);		
			goObj.localPosition = new Vector3(float.Parse(tempStringContainer[4]),
			                                       float.Parse(tempStringContainer[5]),
			                                       0);
			
			MapObject mo = goObj.GetComponent("MapObject") as MapObject;
			mo.ownerID = tempStringContainer[0];
			mo.objID = tempStringContainer[1];
			mo.AddTrashCan(trCanBody, trCanCap);
			if(tempTypeIndex == 4) {
				mo.comGui = this;
				mo.prevID = tempStringContainer[6];
				mo.nextID = tempStringContainer[7];
				mo.FindOthers();
				mo.UpdateWayLines();
			}
			
			// Painted with the owner's colour if that force is already in netMan.allForce;
			// otherwise no colour is painted here.
			foreach(Force fi in netMan.allForce) {
				if(fi.netID == mo.ownerID) {
					mo.PaintOwnerColor(fi.fColr);
					break;
				}
			}
			
			allMapObjs.Add(mo);			
		}
	}
	
	/// <summary>
	/// Toggles the colour picker.
	/// </summary>
	private void OpenColorChooser () {
		colorChooser.SetActive(!colorChooser.activeSelf);
	}
	
	public void ChangeMyForceColor (GameObject butt) {
		// The button's GameObject name is parsed as the index into fColors; a button named "2"
		// picks fColors[2].
		int ind = int.Parse(butt.name);
		netMan.myForce.fColr = fColors[ind];
		colorChooser.SetActive(false);
	}
	
	/// <summary>
	/// Only acts while the trash can is visible. The object goes through the map camera and the can
	/// through the UI camera, so both are compared in screen pixels; within 60 horizontally and 50
	/// vertically counts as dropped.
	/// </summary>
	public void CheckRemoveMapObj (Transform tf, string owId, string obId) {
		if(trCan.gameObject.activeSelf) {
			Vector3 worldPos = mapCam.WorldToScreenPoint(tf.position);
			Vector3 trCanPos = mapUiCam.WorldToScreenPoint(trCan.position);
			
            if (Mathf.Abs(worldPos.x - trCanPos.x) < 60f &&
                Mathf.Abs(worldPos.y - trCanPos.y) < 50f)
            {
				string tsend = owId + "|~|" + obId;
				// RPCMode.All runs the removal locally as well, so every peer removes through the
				// same path.
				networkView.RPC("RemoveMapObj", RPCMode.All, tsend);
			}
		}
	}
	
	/// <summary>
	/// Finds the object by owner and objID; ordinary objects are just destroyed.
	/// </summary>
	[RPC]
	void RemoveMapObj (string infoGet, NetworkMessageInfo netInfo) {
		string[] tempStringContainer = infoGet.Split(new string[] {"|~|"}, System.StringSplitOptions.None);
		if(tempStringContainer.Length < 2)
			return;
		
		foreach(MapObject mo in allMapObjs) {
			if(mo != null && mo.ownerID == tempStringContainer[0] && mo.objID == tempStringContainer[1]) {
				if(mo.typeIndex != 4) {
					mo.ownerID = "none";
					Destroy(mo.gameObject);
				} else {
					mo.ownerID = "none";
					// Destroy takes effect only after this call, so the "destroyed" name is still
					// readable by the inner loop. Because waypoints are renamed as that loop goes,
					// one whose prevParent or nextParent was renamed earlier in the same loop is
					// also caught, so how far removal spreads depends on list order.
					mo.gameObject.name = "destroyed";
					Destroy(mo.gameObject);
					foreach(MapObject mo2 in allMapObjs) {
						if(mo2.typeIndex == 4) {
							if(mo2.prevParent != null && mo2.prevParent.name == "destroyed" ||
							   mo2.nextParent != null && mo2.nextParent.name == "destroyed") {
								mo2.ownerID = "none";
								mo2.gameObject.name = "destroyed";
								Destroy(mo2.gameObject);
							}
						}
					}
				}
				
				// The break is needed: CleanUpObjects clears the very list this foreach is
				// enumerating.
				CleanUpObjects();
				break;
			}
		}
	}
	
	#region RnS
	/// <summary>
	/// Keeps at most one request entry and one suggestion entry per force. An existing request is
	/// updated with an alert sound only when its text changed to something other than empty or
	/// "Request Assistance", and removed when it becomes one of those. Suggestions update on any
	/// real text and are removed on empty or "Suggestion".
	/// </summary>
	public void DrawRnS (bool isRequest, Force force) {
		bool forceExists = false;
		
		foreach(RnSObject rs in allRnS) {
			if(rs.ownerID == force.netID && rs.isRequest == isRequest) {
				if(isRequest)  {
					if(rs.labelText != force.fRequest && force.fRequest != string.Empty && 
					   force.fRequest != "Request Assistance") {
						rs.UpdateRequest(force, netMan.myForce);
						auMan.Alert();
					}
					
					if(force.fRequest == string.Empty || force.fRequest == "Request Assistance") {
						Destroy(rs.gameObject);
						allRnS.Remove(rs);
					}
				}
				else if(!isRequest) {
					if(force.fSuggest != string.Empty && force.fSuggest != "Suggestion") {
						rs.UpdateSuggest(force);
					}
					
					if(force.fSuggest == string.Empty || 
					   force.fSuggest == "Suggestion") {
						Destroy(rs.gameObject);
						allRnS.Remove(rs);
					}
				}				
				
				// The break is needed because Remove above may have changed the list under the
				// foreach.
				forceExists = true;
				break;
			}
		}
		
		// No entry yet: one is created only for real text, and new requests also play the alert.
		if(!forceExists) {
			GameObject newGO = null;
			if(isRequest && force.fRequest != string.Empty && force.fRequest != "Request Assistance") {
				auMan.Alert();
				newGO = Instantiate(requestPrefab, Vector3. zero, Quaternion.identity) as GameObject;
				RnSObject rs = newGO.GetComponent("RnSObject") as RnSObject;
				rs.UpdateRequest(force, netMan.myForce);
			} else if(!isRequest && force.fSuggest != string.Empty && force.fSuggest != "Suggestion") {
				newGO = Instantiate(suggestPrefab, Vector3. zero, Quaternion.identity) as GameObject;	
				newGO.SendMessage("UpdateSuggest", force);
			}
				
			if(newGO != null) {
				// Parented to the grid with scale reset so it lays out with the other entries.
				newGO.transform.parent = rnsGrid;
				newGO.transform.localScale = new Vector3(1,1,1);
				RnSObject rs = newGO.GetComponent("RnSObject") as RnSObject;
				allRnS.Add(rs);
			}
		}
		
		CheckNotification();
	}
	
	/// <summary>
	/// Shows every entry, asking the grid to reposition once per entry; an empty list sends no
	/// Reposition.
	/// </summary>
	private void DisplayRnSaLL () {
		foreach(RnSObject rs in allRnS) {
			rs.gameObject.SetActive(true);
			rnsGrid.SendMessage("Reposition");
		}
	}
	
	/// <summary>
	/// Shows only requests and hides suggestions.
	/// </summary>
	private void DisplayRequest () {
		foreach(RnSObject rs in allRnS) {
			if(rs.isRequest) {
				rs.gameObject.SetActive(true);
			} else {
				rs.gameObject.SetActive(false);
			}
			
			rnsGrid.SendMessage("Reposition");
		}
	}
	
	/// <summary>
	/// Shows only suggestions, except on the first call ever, where DisplayRnSaLL then shows every
	/// entry and the flag is cleared.
	/// </summary>
	private void DisplaySuggestion () {
		foreach(RnSObject rs in allRnS) {
			if(rs.isRequest) {
				rs.gameObject.SetActive(false);
			} else {
				rs.gameObject.SetActive(true);
			}
			
			rnsGrid.SendMessage("Reposition");		
		}
		
		if(firstRnSDisplay) {
			DisplayRnSaLL();
			firstRnSDisplay = false;
		}
	}
	
	/// <summary>
	/// Sets the three tab labels by whether any requests or suggestions exist; exactly one of the
	/// four branches runs, appending "*r*" and/or "*s*".
	/// </summary>
	private void CheckNotification () {
		bool isThereRequest = false;
		bool isThereSuggestion = false;
		
		foreach(RnSObject rs in allRnS) {
			if(rs.isRequest)
				isThereRequest = true;
			else
				isThereSuggestion = true;
		}
		
		if(isThereRequest && isThereSuggestion) {
			rnsNotification[0].text = "R & S" + "*r**s*";
			rnsNotification[1].text = "REQUESTS" + "*r*";
			rnsNotification[2].text = "SUGGESTIONS" + "*s*";
		}
		if(isThereRequest && !isThereSuggestion) {
			rnsNotification[0].text = "R & S" + "*r*";
			rnsNotification[1].text = "REQUESTS" + "*r*";
			rnsNotification[2].text = "SUGGESTIONS";
		}
		if(!isThereRequest && isThereSuggestion) {
			rnsNotification[0].text = "R & S" + "*s*";
			rnsNotification[1].text = "REQUESTS";
			rnsNotification[2].text = "SUGGESTIONS" + "*s*";
		} 
		if(!isThereRequest && !isThereSuggestion) {
			rnsNotification[0].text = "R & S";
			rnsNotification[1].text = "REQUESTS";
			rnsNotification[2].text = "SUGGESTIONS";
		}
	}
	
	/// <summary>
	/// Sorts with SuggestComparer, then names entries by descending count, so three entries become
	/// "3", "2", "1", before the grid repositions.
	/// </summary>
	public void RepositionSuggetions () {
		allRnS.Sort(new SuggestComparer());
		
		for(int i = 0; i < allRnS.Count; i++) {
			allRnS[i].name = (allRnS.Count - i) + string.Empty;
		}
		
		rnsGrid.SendMessage("Reposition");
	}
	
	/// <summary>
	/// Finds the base nearest the cursor the same way EndRegisterPos does for pins; the tooltip
	/// shows only that base's name, padded with spaces.
	/// </summary>
	public void ShowTooltipOn () {
		Vector3 cursorPos = mapCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		Transform closestTR = null;
		float tDIST = 99999;
		
		if(currentContinent == "Indar") {
			foreach(Transform baseTR in indarBases) {
				float tempF = Vector3.Distance(cursorPos, baseTR.position);
				if(tempF < tDIST) {
					closestTR = baseTR;
					tDIST = tempF;
				}
			}
		}
		
		if(currentContinent == "Esamir") {
			foreach(Transform baseTR in esamirBases) {
				float tempF = Vector3.Distance(cursorPos, baseTR.position);
				if(tempF < tDIST) {
					closestTR = baseTR;
					tDIST = tempF;
				}
			}				
		}
		
		if(currentContinent == "Amerish") {
			foreach(Transform baseTR in amerishBases) {
				float tempF = Vector3.Distance(cursorPos, baseTR.position);
				if(tempF < tDIST) {
					closestTR = baseTR;
					tDIST = tempF;
				}
			}				
		}
		
		string direc = string.Empty;
		if(closestTR.position.y < cursorPos.y - 0.1f)
			direc = "N";
		else if(closestTR.position.y > cursorPos.y + 0.1f)
			direc = "S";
		
		if(closestTR.position.x < cursorPos.x - 0.1f)
			direc += "E";
		else if(closestTR.position.x > cursorPos.x + 0.1f)
			direc += "W";
		
		if(direc != string.Empty)
			direc += " of ";
		
		UITooltip.ShowText(" " + closestTR.name + " ");
	}
	
	/// <summary>
	/// Clears the tooltip two seconds after it starts; it must be started as a coroutine to wait.
	/// </summary>
	public IEnumerator ShowTooltipOff() {
		yield return new WaitForSeconds(2);
		UITooltip.ShowText(null);
	}
	#endregion
}
