using UnityEngine;
using System.Collections;



//====================== PAD ===================
public class ForceIntelPad : MonoBehaviour
{
	
	//network id
	public string netID;
	//label for printing
	public UILabel dAliasName;
	public UILabel dNumber;
	public UILabel dDescr;
	public UILabel dBase;
	public UILabel dReqNSugg;
	//sprite
	public UISprite dStatus;
	public UISprite dObj;
	//background is also sprite
	public Transform bg;
	
	public BoxCollider collida;
	
	//the databse
	public NetworkManager netMan;
	
	void Start()
	{
		//register in database
		netMan = GameObject.FindGameObjectWithTag("MASTER").GetComponent("NetworkManager") as NetworkManager;
	}
	
	//this part is for the individual status pad
	
	//update dialog with force infomation
	public void UpdatePadInfo(Force f)
	{	
		// The pad remembers which force it shows so OnEnable can refetch the same one from netMan
		// later.
		netID = f.netID;
		
		//url is a silly but useful way to get the name of sprite
		dStatus.spriteName = "icon_Order - " + f.fDo;
		dObj.spriteName = "icon_Obj - " + f.fObj;
		
		dAliasName.text = "[ " + f.fAlias + " ] " + f.fName;
		dDescr.text = f.fDescr;
		dNumber.text = f.fNumber;
		dBase.text = f.fBase;
		
		string reqPrint = string.Empty;
		// Empty or the placeholder text both count as no request, so the prompt text never reaches
		// the pad.
		if(f.fRequest ==  string.Empty || f.fRequest == "Request Assistance" )reqPrint = string.Empty;
		else reqPrint = " *r* " + f.fRequest + "\n\n";
		
		
		string suggPrint = string.Empty;
		// Same rule for suggestions: the placeholder text "Suggestion" is treated as nothing
		// entered.
		if(f.fSuggest ==  string.Empty || f.fSuggest == "Suggestion" )suggPrint = string.Empty;
		else suggPrint = " *s* " + f.fSuggest + "\n";
		
		dReqNSugg.text = reqPrint + suggPrint;
		
		//colorize background
		((bg.GetComponent("UISprite")as UISprite).color) = f.fColr;
	}
	
	public void DrawForceIntelPad()
	{
		//the pad is very ugly, temporarily by hand-writting
		float MagicFactor = 17;
				
		// The pad grows with the height of the request and suggestion text; with no text the extra
		// height is zero and the pad stays at 112.
		float extraHeight = NGUIMath.CalculateRelativeWidgetBounds(dReqNSugg.transform).size.y * MagicFactor;
		
		// Example: text bounds 2 high give 112 + 2 * 17 = 146 as the background height.
		bg.localScale = new Vector3(bg.localScale.x, 112 + extraHeight, bg.transform.localScale.z);
		
		collida.size = bg.transform.localScale;
		// The collider is moved down by half the height so it covers a background that extends
		// downward from its top edge.
		collida.center = new Vector3(collida.center.x, bg.transform.localScale.y * -0.5f, collida.center.z);
	}
	
	
	void OnEnable()
	{
		// netMan is set in Start, which runs after the first OnEnable, so the first enable only
		// resizes the pad.
		if(netMan != null )
		UpdatePadInfo(netMan.ForceForComp(netID));
		
		DrawForceIntelPad();
	}
		
}
//============== MAP INTEL ITEM ===============
public class ForceMapViewObject : MonoBehaviour
{
	//initialization of variables
	public string netID;
	public UILabel dLabel;
	public UISprite dStatus;
	public UISprite dObj;
	public UISprite bg;
	
	
	public NetworkManager netMan;
	
	void Start()
	{
		//register in datbase
		netMan = GameObject.FindGameObjectWithTag("MASTER").GetComponent("NetworkManager") as NetworkManager;
	}
	
	
	void OnEnable()
	{
		// On the first enable netMan is still null, so info is only refreshed on later enables.
		if(netMan != null)
		UpdateMapViewGOInfo(netMan.ForceForComp(netID));
	}
	
	
	public void UpdateMapViewGOInfo(Force f)
	{	
		//update netid
		netID = f.netID;
		
		
		//the url of the sprite refers to the sprite name
		dStatus.spriteName = "icon_Order - " + f.fDo;
		dObj.spriteName = "icon_Obj - " + f.fObj;
		
		string reqPrint = string.Empty;
		// Map markers show only a short request flag, never the request text.
		if(f.fRequest ==  string.Empty || f.fRequest == "Request Assistance" )reqPrint = string.Empty;
		else reqPrint = "*r*";
		
		
		//show alias mainly
		dLabel.text = f.fAlias + "\n" + reqPrint;
		//simply colorize the background
		bg.color = (f.fColr * 1.5f);
		
		
		// Markers move under the parent tagged with the force's continent name plus "Parent"; with
		// no such object they keep their current parent.
		if(GameObject.FindGameObjectWithTag(f.fContinent + "Parent") != null)		
		transform.parent = GameObject.FindGameObjectWithTag(f.fContinent + "Parent").transform;
		
		
		// float.Parse throws if the stored position text is not a number, which stops the rest of
		// this update.
		// The marker is placed in the parent's local space, so positions are relative to the
		// continent map.
		transform.localPosition = new Vector3(float.Parse(f.fPosX), float.Parse(f.fPosY), 0);
	}
}




//==================================================
//set up the fresh sc--looking for newest version

public class Initor : MonoBehaviour 
{
	public GUIManager guiMan;  
	public NetworkManager netMan; 
	
	public UILabel versionLabel;
	
	//by searching this url
	public string versionCheckUrl;
	
	//update version here
	public int currentVersion;
	public string currentVersionDisp;
	
	public int recievedVersion;
	public string recievedMessage;
	
	public bool isNewestVersion;
	
	void Start()
	{		
		// The label shows the display string, while the check compares the integer currentVersion.
		versionLabel.text = "version "+currentVersionDisp;
		
		StartCoroutine(InitCheck());
	}
	

	////////
	//we do version checking on the VERY beginning of the game
	IEnumerator  InitCheck()
	{
		print(Application.internetReachability);
		// With no connection the check is skipped and isNewestVersion stays false.
		if(Application.internetReachability == NetworkReachability.NotReachable) 	
		{
			guiMan.popUp.Pop("red", true, null, null, "No Internet Access","Please check your Internet connection");
		}
			
		else
		{	
			WWW netw = new WWW(versionCheckUrl);    
	       	yield return netw;
			
			
			if (netw.error != null) 
			{	
				guiMan.popUp.Pop("red", true, null, null, "Cannot check version", netw.error);
			}
			else
			{   //split the info, get remote version and message
				
				// The response is read as the version number on the first line and a message on
				// the second; fewer than two lines or a non-numeric first line throws here.
				string[] allInfosGet = netw.text.Split("\n"[0]);
					
				recievedVersion = int.Parse(allInfosGet[0]);
				recievedMessage = allInfosGet[1];
				
				// Any difference counts as out of date, including a remote number lower than ours.
				if(recievedVersion == currentVersion) 
				{
					guiMan.DisplayToast("Current version is newest");
					isNewestVersion = true;
				}		
				else	
					guiMan.popUp.Pop("red", true, null, null, "Need Update", "Your version is " + currentVersionDisp + ". "+ recievedMessage);
					
					
			}
		}
	}
	
	
	
	//this is called from popup button for making sure 
	//the current version is newest
	IEnumerator  VersionMakingSure()
	{
		//only if it is not confirmed yet do we confirm
		if(!isNewestVersion)
		{
			//the same thing
			if(Application.internetReachability == NetworkReachability.NotReachable) 	
			{
				guiMan.popUp.Pop("red", true, null, null, "No Internet Access","Please check your Internet connection");
			}
			else
			{	
				WWW netw = new WWW(versionCheckUrl);    
		      	yield return netw;
				
				if (netw.error != null) 
				{	
					guiMan.popUp.Pop("red", true, null, null, "Cannot check version", netw.error);
				}
				else
				{ 
					//split the info, get remote version and message
					string[] allInfosGet = netw.text.Split("\n"[0]);
						
					recievedVersion = int.Parse(allInfosGet[0]);
					recievedMessage = allInfosGet[1];
					
					if(recievedVersion == currentVersion) 
					{
						guiMan.DisplayToast("Current version is newest");
						isNewestVersion = true;
					}		
					else
						//you do need to refresh the page				
						guiMan.popUp.Pop("red", true, gameObject, "ReloadScene", "Need Update", "Your version is " + currentVersionDisp + ". "+ recievedMessage);
				}
			}
		}
	}
}
