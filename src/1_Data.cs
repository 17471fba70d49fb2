using System;
using UnityEngine;


//=======================DATA UNIT CLASS =================================
[Serializable]
public class Force
{
	public NetworkPlayer player;
	public string name;
	public string netID;
	

	public string fAlias;
	public string fName;
	public string fNumber;
	public string fDescr;
	public string fDo;
	public string fBase;
	public string fObj;
	public string fRequest;
	public string fSuggest;
	
	//we just assume the info will be like that
	/// <summary>
	/// Position is kept as text and parsed when a marker is placed.
	/// </summary>
	public string fPosX;
	public string fPosY;
	public Color fColr;
	public string fResponders;
	public string fContinent;
	/// <summary>
	/// fSuggestPoint is an integer score kept alongside the text fields.
	/// </summary>
	public int fSuggestPoint;
}

[Serializable]
public class InPutBoxes
{
	//for portal
	public UILabel portalName;
	public UILabel portalDescr;
	public UILabel portalPass;
	public UILabel portalServer;
	public UILabel portalFaction;
	public UILabel portalServerList;
	public UILabel portalFactionList;
	public UILabel portalPassList;
	public UIPopupList portalServerPop;
	public UIPopupList portalFactionPop;
	public UIPopupList portalServerListPop;
	public UIPopupList portalFactionListPop;
	
	//for force
	public UILabel forceAlias;
	public UILabel forceName;
	public UILabel forceNumber;
	public UILabel forceDescr;
	public UILabel orderWhere;
	public UILabel orderDo;
	public UILabel orderObj;
	public UILabel orderRequest;
	public UILabel orderSuggest;
}
