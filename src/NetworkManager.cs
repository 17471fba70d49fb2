/*
 * Keeps every participant's force record in step across a legacy Unity networking session, and
 * handles hosting, joining, chat, responses and voting. A force is packed into 19 fields joined by
 * "|~|" and sent through the UpdateClientForce RPC. That RPC either overwrites the allForce entry
 * whose netID matches or appends a new one, then asks comGui to draw it. After connecting, a
 * client calls GetAllIntel on the server, which replies to that client alone with every force, the
 * chat log and each map object. Responses and votes go to all peers and change the matching force
 * in place, copying the change into myForce when it is the local force. Form inputs are saved to
 * PlayerPrefs as "~"-joined strings and restored by position in Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;


public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// When set, Start creates a server and sends the done-creating-force click automatically, but
	/// only when running inside the Windows or macOS editor.
	/// </summary>
	public bool autoServer;

	public string myID;
	/// <summary>
	/// The local force; FillMyForceInfo carries its netID, position, continent, responders, points
	/// and colour into each new snapshot, and the vote and respond RPCs keep it matching its
	/// allForce entry.
	/// </summary>
	public Force myForce;
	/// <summary>
	/// An observer never sends its own force; SyncMyForceInfos hides the order pad and its open
	/// button instead.
	/// </summary>
	public bool isObserver;

	public GameObject orderPad;
	public GameObject orderOpenButt;
	public UIInput chatInput;
	public UILabel debugText;
	public GameObject buttDoneCreateForce;

	private string portalRegName;
	/// <summary>
	/// Holds only the hosts whose name matched the chosen server and faction, in the same order as
	/// allPortals, so a portal row's index selects its host in Connect.
	/// </summary>
	private List<HostData> allHosts = new List<HostData>();
	/// <summary>
	/// True until the first SyncMyForceInfos; while true, the colour is taken from the palette, and
	/// the intel tab is shown once.
	/// </summary>
	public bool firstSync = true;

	public GameObject portalPrefab;
	public Transform portalListGrid;

	public GUIManager guiMan;
	public CommGUI comGui;
	public MenuPage forceInputMenu;

	public List<Force> allForce = new List<Force>();
	public InPutBoxes allInPut = new InPutBoxes();

	/// <summary>
	/// Index into allHosts of the currently expanded portal row; -99 means no row is open.
	/// </summary>
	[HideInInspector] public int selectPortalIndex = -99;
	[HideInInspector] public List<PortalPrefab> allPortals = new List<PortalPrefab>();

	public Animation NSLogo;

	
	void ActivateObserver()
	{
		print(Time.time);

		isObserver = !isObserver;
	}



	#region Client Sync
	#region sending

	public void SyncMyForceInfos()
	{
		if (!isObserver)
		{
			myForce = FillMyForceInfo();

			// Field order must match the indices UpdateClientForce reads: netID at 3, position at
			// 11 and 12, colour at 13 to 15, points at 17, continent at 18. Colour is written with
			// the invariant culture so that the receiver's invariant parse reads 0.5 rather than
			// 0,5.
			string information = string.Empty;
			information += myForce.fAlias + "|~|";
			information += myForce.fBase + "|~|";
			information += myForce.fDescr + "|~|";
			information += myForce.netID + "|~|";
			information += myForce.fName + "|~|";
			information += myForce.fNumber + "|~|";
			information += myForce.fObj + "|~|";
			information += myForce.fRequest + "|~|";
			information += myForce.fDo + "|~|";
			information += myForce.fSuggest + "|~|";
			information += myForce.name + "|~|";
			information += myForce.fPosX + "|~|";
			information += myForce.fPosY + "|~|";
			information += myForce.fColr.r.ToString(CultureInfo.InvariantCulture) + "|~|";
			information += myForce.fColr.g.ToString(CultureInfo.InvariantCulture) + "|~|";
			information += myForce.fColr.b.ToString(CultureInfo.InvariantCulture) + "|~|";
			information += myForce.fResponders + "|~|";
			information += myForce.fSuggestPoint + "|~|";
			information += myForce.fContinent;


			// RPCMode.All also runs the call on this peer, so the local allForce gets the same
			// entry as every other peer.
			networkView.RPC("UpdateClientForce", RPCMode.All, information);
			
		}
		else
		{
			orderPad.SetActive(false);
			orderOpenButt.SetActive(false);
		}

		// Runs for observers too, so the intel tab appears after the first sync either way.
		if (firstSync)
		{
			comGui.DisplayINTELtab();
			firstSync = false;
		}
	}

	public Force FillMyForceInfo()
	{
		// Saves the four identity inputs so Start can refill them on the next launch; Start splits
		// this value on "~" in the same four-part order.
		string text = allInPut.forceAlias.text + "~" + allInPut.forceName.text + "~" + allInPut.forceNumber.text + "~" + allInPut.forceDescr.text;
		PlayerPrefs.SetString("CreateForceInput", text);

		Force f = new Force();

		f.player = Network.player;
		f.name = "player_" + f.player.ToString();
		f.fAlias = allInPut.forceAlias.text;
		f.fName = allInPut.forceName.text;
		f.fNumber = allInPut.forceNumber.text;
		f.fDescr = allInPut.forceDescr.text;
		f.fBase = allInPut.orderWhere.text;
		f.fDo = allInPut.orderDo.text;
		f.fObj = allInPut.orderObj.text;
		f.fRequest = allInPut.orderRequest.text;
		f.fSuggest = allInPut.orderSuggest.text;

		// The netID is made once, from the device identifier plus a random float, and reused on
		// every later sync, so receivers keep matching the same entry.
		if (myForce.netID == string.Empty)
		{
			f.netID = SystemInfo.deviceUniqueIdentifier + UnityEngine.Random.Range(-99999f, 99999f);
		}
		else
		{
			f.netID = myForce.netID;
		}

		if (myForce.fPosX == string.Empty)
		{
			// -9999 marks a force with no position yet; RnSObject.FindDistance skips any position
			// containing 9999.
			f.fPosX = "-9999";
		}
		else
		{
			f.fPosX = myForce.fPosX;
		}

		if (myForce.fPosY == string.Empty)
		{
			f.fPosY = "-9999";
		}
		else
		{
			f.fPosY = myForce.fPosY;
		}

		f.fResponders = myForce.fResponders;
		f.fSuggestPoint = myForce.fSuggestPoint;
		// A continent that was never set falls back to a fixed default name.
		if (myForce.fContinent == string.Empty)
		{
			f.fContinent = "Indar";
		}
		else
		{
			f.fContinent = myForce.fContinent;
		}

		if (firstSync)
		{
			// On the first sync the colour cycles through the palette by the number of known
			// forces; for example, with 5 colours and 7 forces, the force gets colour 2. Later
			// syncs keep the chosen colour.
			f.fColr = comGui.fColors[allForce.Count % comGui.fColors.Length];
		}
		else
		{
			f.fColr = myForce.fColr;
		}

		return f;
	}
	#endregion
	#region receiving
	[RPC]
	void UpdateClientForce(string infoGet, NetworkMessageInfo netInfo)
	{
		string[] infoDecoded = infoGet.Split(new string[] { "|~|" }, StringSplitOptions.None);

		// A message with fewer than 19 parts, or with unparsable colour or points, is dropped
		// without any change.
		if (infoDecoded.Length < 19)
		{
			return;
		}

		float colR, colG, colB;
		int suggestPoint;
		if (!float.TryParse(infoDecoded[13], NumberStyles.Float, CultureInfo.InvariantCulture, out colR) || !float.TryParse(infoDecoded[14], NumberStyles.Float, CultureInfo.InvariantCulture, out colG) || !float.TryParse(infoDecoded[15], NumberStyles.Float, CultureInfo.InvariantCulture, out colB) || !int.TryParse(infoDecoded[17], out suggestPoint))
		{
			return;
		}

		bool exist = false;
		// netID is the identity key. The player is refreshed from the sender each time, so
		// OnPlayerDisconnected can find this force.
		for (int i = 0; i < allForce.Count; i++)
		{
			if (allForce[i].netID == infoDecoded[3])
			{
				exist = true;

				allForce[i].player = netInfo.sender;
				allForce[i].fAlias = infoDecoded[0];
				allForce[i].fBase = infoDecoded[1];
				allForce[i].fDescr = infoDecoded[2];
				allForce[i].netID = infoDecoded[3];
				allForce[i].fName = infoDecoded[4];
				allForce[i].fNumber = infoDecoded[5];
				allForce[i].fObj = infoDecoded[6];
				allForce[i].fRequest = infoDecoded[7];
				allForce[i].fDo = infoDecoded[8];
				allForce[i].fSuggest = infoDecoded[9];
				allForce[i].name = infoDecoded[10];
				allForce[i].fPosX = infoDecoded[11];
				allForce[i].fPosY = infoDecoded[12];
				allForce[i].fColr = new Color(colR, colG, colB, 1f);
				allForce[i].fResponders = infoDecoded[16];
				allForce[i].fSuggestPoint = suggestPoint;
				allForce[i].fContinent = infoDecoded[18];

				comGui.UpdateExistingForce(allForce[i]);
				break;
			}
		}
		if (!exist)
		{
			Force f = new Force();

			f.player = netInfo.sender;
			f.fAlias = infoDecoded[0];
			f.fBase = infoDecoded[1];
			f.fDescr = infoDecoded[2];
			f.netID = infoDecoded[3];
			f.fName = infoDecoded[4];
			f.fNumber = infoDecoded[5];
			f.fObj = infoDecoded[6];
			f.fRequest = infoDecoded[7];
			f.fDo = infoDecoded[8];
			f.fSuggest = infoDecoded[9];
			f.name = infoDecoded[10];
			f.fPosX = infoDecoded[11];
			f.fPosY = infoDecoded[12];
			f.fColr = new Color(colR, colG, colB, 1f);
			f.fResponders = infoDecoded[16];
			f.fSuggestPoint = suggestPoint;
			f.fContinent = infoDecoded[18];

			allForce.Add(f);

			comGui.DrawNewForce(allForce[allForce.Count - 1]);
		}
		// The logo animation plays for every force received, whether it was new or already known.
		NSLogo.Play();
	}
	#endregion


	[RPC]
	void GetAllIntel(NetworkMessageInfo netInfo)
	{
		foreach (Force f in allForce)
		{
			string information = string.Empty;
			information += f.fAlias + "|~|";
			information += f.fBase + "|~|";
			information += f.fDescr + "|~|";
			information += f.netID + "|~|";
			information += f.fName + "|~|";
			information += f.fNumber + "|~|";
			information += f.fObj + "|~|";
			information += f.fRequest + "|~|";
			information += f.fDo + "|~|";
			information += f.fSuggest + "|~|";
			information += f.name + "|~|";
			information += f.fPosX + "|~|";
			information += f.fPosY + "|~|";
			information += f.fColr.r.ToString(CultureInfo.InvariantCulture) + "|~|";
			information += f.fColr.g.ToString(CultureInfo.InvariantCulture) + "|~|";
			information += f.fColr.b.ToString(CultureInfo.InvariantCulture) + "|~|";
			information += f.fResponders + "|~|";
			information += f.fSuggestPoint + "|~|";
			information += f.fContinent;

			networkView.RPC("UpdateClientForce", netInfo.sender, information); // send every force member when coming in

			NSLogo.Play();
		}

		// Sends the whole chat log as one message, so the new client's log starts with the full
		// history.
		networkView.RPC("UpdateChat", netInfo.sender, comGui.chatLog.text);

		foreach (MapObject maO in comGui.allMapObjs)
		{
			// Map objects use their own layout: owner, object id, type, current continent, and
			// local x and y rounded to whole numbers (12.6 is sent as 13). Type 4 also appends the
			// previous and next ids.
			string information = string.Empty;
			information += maO.ownerID + "|~|";
			information += maO.objID + "|~|";
			information += maO.typeIndex + "|~|";
			information += comGui.currentContinent + "|~|";

			information += Mathf.RoundToInt(maO.transform.localPosition.x) + "|~|";
			information += Mathf.RoundToInt(maO.transform.localPosition.y);

			if (maO.typeIndex == 4)
			{
				information += "|~|" + maO.prevID + "|~|" + maO.nextID;
			}

			networkView.RPC("BroadcastAmapOBJ", netInfo.sender, information); // send every map object when coming in
		}
	}
	#endregion


	#region Chat
	public void SendChat()
	{
		// Pipe characters are removed from the typed text, and the line is prefixed with this
		// force's alias in brackets.
		string infomat = "[ " + myForce.fAlias + " ]: " + comGui.chatInput.text.Replace("|", string.Empty);
		// Sent to all peers including this one, so the local log is also appended through
		// UpdateChat.
		networkView.RPC("UpdateChat", RPCMode.All, infomat);

		chatInput.mText = string.Empty;
		comGui.chatInput.text = string.Empty;
	}

	[RPC]
	void UpdateChat(string chatGet, NetworkMessageInfo netInfo)
	{
		comGui.chatLog.text += "\n" + chatGet;
		// Scrolls the log relative to screen height; for example, a height of 1080 puts it at y
		// -950.
		comGui.chatLog.transform.localPosition = new Vector3(0f, (-1 * Screen.height) + 130, 0f);
	}
	#endregion


	#region Interactions

	public void RespondTo(string id)
	{
		// Payload is the target force's netID and this force's alias, joined by "|~|".
		string information = id + "|~|" + myForce.fAlias;
		networkView.RPC("UpdateRespond", RPCMode.All, information);
	}

	public void DownVoteTo(string id)
	{
		networkView.RPC("UpdateDownVote", RPCMode.All, id);
	}

	public void UpVoteTo(string id)
	{
		networkView.RPC("UpdateUpVote", RPCMode.All, id);
	}
	#endregion


	#region Receiver Interact
	[RPC]
	void UpdateRespond(string infoGet)
	{
		string[] infoDecoded = infoGet.Split(new string[] {"|~|"}, StringSplitOptions.None);

		if (infoDecoded.Length < 2)
		{
			return;
		}

		foreach(Force f in allForce)
		{
			if (f.netID == infoDecoded[0])
			{
				// Responders are stored as " Bob , Al". Wrapping the list in " " and " ," allows
				// an exact-alias test: "  Bob , Al ," contains " Al ,", but "  Alan ," does not,
				// so each alias is added only once.
				if (!(" " + f.fResponders + " ,").Contains(" " + infoDecoded[1] + " ,"))
				{
					if (f.fResponders == string.Empty)
					{
						f.fResponders = " " + infoDecoded[1];
					}
					else
					{
						f.fResponders += " , " + infoDecoded[1];
					}
					if (f.netID == myForce.netID)
					{
						myForce.fResponders = f.fResponders;
					}

					comGui.DrawRnS(true, f);

				}
				// Stops at the first force with the netID, whether or not the alias was added.
				break;
			}
		}
	}

	[RPC]
	void UpdateDownVote(string recieverID)
	{
		foreach (Force f in allForce)
		{
			if (f.netID == recieverID)
			{
				// Each received down vote lowers the points by one on every peer; nothing limits
				// how low they go.
				f.fSuggestPoint -= 1;
				if (f.netID == myForce.netID)
				{
					myForce.fSuggestPoint = f.fSuggestPoint;
				}
				comGui.DrawRnS(false, f);

				comGui.RepositionSuggetions();

				break;
			}
		}
	}

	[RPC]
	void UpdateUpVote(string recieverID)
	{
		foreach (Force f in allForce)
		{
			if (f.netID == recieverID)
			{
				// Mirror of UpdateDownVote: raises the points by one, then redraws and reorders
				// the suggestions.
				f.fSuggestPoint += 1;
				if (f.netID == myForce.netID)
				{
					myForce.fSuggestPoint = f.fSuggestPoint;
				}
				comGui.DrawRnS(false, f);

				comGui.RepositionSuggetions();

				break;
			}
		}
	}
	#endregion


	/// <summary>
	/// Returns myForce for the local id, otherwise the first allForce entry with that netID, or
	/// null if none matches.
	/// </summary>
	public Force ForceForComp(string compID)
	{
		Force f = null;

		if (compID == myForce.netID)
		{
			f = myForce;
		}
		else
		{
			foreach (Force fo in allForce)
			{
				if (fo.netID == compID)
				{
					f = fo;
					break;
				}
			}
		}

		return f;
	}

	#region Network
	void ReloadScene()
	{
		// Loads scene 0; the disconnect popups call this by name through their target object.
		Application.LoadLevel(0);
	}

	void DisconnectForce()
	{
		Network.Disconnect();

		ReloadScene();
	}

	void OnApplicationQuit()
	{
		Network.Disconnect();
		// Removes this host from the master server list on quit.
		MasterServer.UnregisterHost();
	}

	void OnConnectedToServer()
	{
		guiMan.DisplayToast("Connected");
		guiMan.menuTransition.TransitionStart(guiMan.currentMenu, forceInputMenu, true);

		// Right after joining, asks the server for every force, the chat and the map objects.
		networkView.RPC("GetAllIntel", RPCMode.Server);
	}

	void OnServerInitialized()
	{
		guiMan.DisplayToast("Portal is openned and ready");
	}

	/// <summary>
	/// Server side: removes the departed player's force, their buffered RPCs and their
	/// network-instantiated objects, and notes the departure in the chat log.
	/// </summary>
	void OnPlayerDisconnected(NetworkPlayer dPlayer)
	{
		for (int i = 0; i < allForce.Count; i++)
		{
			if (allForce[i].player == dPlayer)
			{
				guiMan.DisplayToast(allForce[i].fName + " Disconnected");
				comGui.RemoveForce(allForce[i].netID);
				string disconnectedName = allForce[i].fName;
				allForce.Remove(allForce[i]);

				Network.RemoveRPCs(dPlayer);
				Network.DestroyPlayerObjects(dPlayer);

				comGui.chatLog.text += "\n" + disconnectedName + " Disconnected";
				comGui.chatLog.transform.localPosition = new Vector3(0f, (-1 * Screen.height) + 130, 0f);
			}
		}

	}


	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		// A server sees only the connection-lost message. A client tells a lost connection (red)
		// from an ordinary disconnect (yellow). Every popup reloads the scene when dismissed.
		if (Network.isServer)
		{
			guiMan.popUp.Pop("red", true, this.gameObject, "ReloadScene", "Connection Lost", "Your connection to the Internet was lost");
		}
		else if (info == NetworkDisconnection.LostConnection)
		{
			guiMan.popUp.Pop("red", true, this.gameObject, "ReloadScene", "Lost connection to the Portal Host", string.Empty);
		}
		else
		{
			guiMan.popUp.Pop("yellow", true, this.gameObject, "ReloadScene", "Diconnected from the Portal Host", string.Empty);
		}
	}

	void OnFailedToConnect(NetworkConnectionError error)
	{
		guiMan.popUp.Pop("red", true, null, null, "Unable to Connect", "If your Internet connection is fine, please send me an email to support@portal.example, I'll look into it. Sorry for the inconvenience.");
	}

	void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		guiMan.popUp.Pop("red", true, null, null, "Unable to Connect", "If your Internet connection is fine, please send me an email to support@portal.example, I'll look into it. Sorry for the inconvenience.");
	}

	public void Connect()
	{
		gameObject.SendMessage("VersionMakingSure");
		
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			allInPut.portalPassList.text = "q";
		}

		// "Password" is the field's placeholder text, so connecting is blocked until something
		// else has been typed.
		if (allInPut.portalPassList.text == "Password")
		{
			guiMan.popUp.Pop("yellow", true, null, null, "A PASSWORD IS NEEDED", "You need to type in the Password for this Portal");
		}
		else
		{
			guiMan.DisplayToast("Connecting ... please wait...");

			// Requires an expanded portal row, so that selectPortalIndex is a valid index into
			// allHosts.
			Network.Connect(allHosts[selectPortalIndex], allInPut.portalPassList.text);
		}
	}

	void Update()
	{
		debugText.text = SystemInfo.deviceUniqueIdentifier;
	}

	void AutoServer()
	{
		if (autoServer)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				CreateServer();
				gameObject.SendMessage("ButtClick", buttDoneCreateForce);
			}
		}
	}

	public void CreateServer()
	{
		gameObject.SendMessage("VersionMakingSure");
		
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			allInPut.portalPass.text = "q";
		}

		// Each field is checked against its placeholder text in turn; the first one still
		// unchanged shows a popup, and nothing is created.
		if (allInPut.portalName.text == "Portal Name")
		{
			guiMan.popUp.Pop("yellow", true, null, null, "PORTAL NAME IS NEEDED", "You need to type in the name for this Portal");
		}
		else if (allInPut.portalServer.text == "Server")
		{
			guiMan.popUp.Pop("yellow", true, null, null, "SERVER SELECTION IS NEEDED", "You need to select a Server for this Portal");
		}
		else if (allInPut.portalFaction.text == "Faction")
		{
			guiMan.popUp.Pop("yellow", true, null, null, "FACTION SELECTION IS NEEDED", "You need to select a Faction for this Portal");
		}
		else if (allInPut.portalPass.text == "Password")
		{
			guiMan.popUp.Pop("yellow", true, null, null, "A PASSWORD IS NEEDED", "You need to type in the Password for this Portal");
		}
		else
		{
			string text = allInPut.portalName.text + "~" + allInPut.portalServer.text + "~" + allInPut.portalFaction.text + "~" + allInPut.portalDescr.text;
			PlayerPrefs.SetString("CreatePortalInput", text);

			// The registered name is server + faction + "_-" + portal name; for example, A, B and
			// Test give "AB_-Test". GetServerList filters on the "AB" prefix and strips "AB_-" for
			// display.
			portalRegName = allInPut.portalServer.text + allInPut.portalFaction.text + "_-" + allInPut.portalName.text;

			Network.incomingPassword = allInPut.portalPass.text;

			// NAT punch-through is used only when the machine has no public address.
			var useNat = !Network.HavePublicAddress();
			// Accepts up to 48 connections on port 25767.
			Network.InitializeServer(48, 25767, useNat);

			MasterServer.RegisterHost("PlanetsideNSCommandPortal", portalRegName, allInPut.portalDescr.text);
			guiMan.menuTransition.TransitionStart(guiMan.currentMenu, forceInputMenu, true);

		}
	}

	public IEnumerator GetServerList()
	{
		if (allInPut.portalServerList.text == "Server")
		{
			guiMan.popUp.Pop("yellow", true, null, null, "SERVER SELECTION IS NEEDED", "You need to select a Server");
		}
		else if (allInPut.portalFactionList.text == "Faction")
		{
			guiMan.popUp.Pop("yellow", true, null, null, "FACTION SELECTION IS NEEDED", "You need to select a Faction");
		}
		else
		{
			string pref = allInPut.portalServerList.text + "~" + allInPut.portalFactionList.text;
			PlayerPrefs.SetString("GetPortalListInput", pref);

			// Destroys the previous list rows and clears both lists, so row indices restart at 0
			// and stay aligned with allHosts.
			if (allPortals.Count > 0)
			{
				foreach (PortalPrefab comp in allPortals)
				{
					UnityEngine.Object.Destroy(comp.gameObject);
				}
			}

			allPortals.Clear();

			allHosts.Clear();
			MasterServer.ClearHostList();
			MasterServer.RequestHostList("PlanetsideNSCommandPortal");

			guiMan.DisplayToast("Getting List");

			// Waits 3 s; if the list is still empty, retries up to two more times at 2 s each, so
			// it waits at most 7 s.
			yield return new  WaitForSeconds(3f);
			if (MasterServer.PollHostList().Length == 0)
			{
				for (int ii = 0; ii < 2; ii++)
				{
					guiMan.DisplayToast("Please wait...");

					MasterServer.RequestHostList("PlanetsideNSCommandPortal");
					yield return new WaitForSeconds(2f);
					if (MasterServer.PollHostList().Length != 0)
					{
						break;
					}
				}
			}

			if (MasterServer.PollHostList().Length != 0)
			{
				// portalRoll counts only matching hosts, so each row's index equals its host's
				// position in allHosts.
				int portalRoll = 0;
				foreach (HostData data in MasterServer.PollHostList())
				{
                    string correctSAF = allInPut.portalServerList.text + allInPut.portalFactionList.text;
					if (data.gameName.Contains(correctSAF))
					{
						Transform tmpPortal = (Instantiate(portalPrefab, Vector3.zero, Quaternion.identity) as GameObject).transform;
						tmpPortal.parent = portalListGrid;
						tmpPortal.localScale = new Vector3(1f, 1f, 1f);

						PortalPrefab tmpComp = tmpPortal.GetComponent("PortalPrefab") as PortalPrefab;

						tmpComp.PortalInfo(portalRoll, data.gameName.Replace(allInPut.portalServerList.text + allInPut.portalFactionList.text + "_-", string.Empty), data.connectedPlayers, data.comment, this);

						allPortals.Add(tmpComp);

						allHosts.Add(data);

						portalRoll++;
					}
				}

				if (allPortals.Count == 0)
				{
					guiMan.DisplayToast("No Portal was found for this combination of Server and Faction");
				}
				portalListGrid.SendMessage("Reposition");
			}
			else
			{
				guiMan.DisplayToast("No Portal was found, please try again");
			}
		}
	}

	void SelectMasterServer(string mServer)
	{
	}
	#endregion

	void Start()
	{
		// Points the master server and NAT facilitator at fixed endpoints before any hosting or
		// listing happens.
		MasterServer.ipAddress = "203.0.113.10";
		MasterServer.port = 23466;
		Network.natFacilitatorIP = "203.0.113.10";
		Network.natFacilitatorPort = 50005;

		// Each saved string is split on "~" and its parts are restored by position, in the same
		// order they were saved.
		if (PlayerPrefs.GetString("CreatePortalInput") != string.Empty)
		{
			string[] infoDecoded = PlayerPrefs.GetString("CreatePortalInput").Split(new char[] { "~"[0] });

			allInPut.portalName.text = infoDecoded[0];
			allInPut.portalServerPop.selection = infoDecoded[1];
			allInPut.portalFactionPop.selection = infoDecoded[2];
			allInPut.portalDescr.text = infoDecoded[3];
		}

		if (PlayerPrefs.GetString("GetPortalListInput") != string.Empty)
		{
			string[] infoDecoded = PlayerPrefs.GetString("GetPortalListInput").Split(new char[] { "~"[0] });

			allInPut.portalServerListPop.selection = infoDecoded[0];
			allInPut.portalFactionListPop.selection = infoDecoded[1];
		}

		if (PlayerPrefs.GetString("CreateForceInput") != string.Empty)
		{
			string[] infoDecoded = PlayerPrefs.GetString("CreateForceInput").Split(new char[] { "~"[0] });

			allInPut.forceAlias.text = infoDecoded[0];
			allInPut.forceName.text = infoDecoded[1];
			allInPut.forceNumber.text = infoDecoded[2];
			allInPut.forceDescr.text = infoDecoded[3];
		}


		AutoServer();
	}
}
