using UnityEngine;
using System.Collections;

public class MenuPopUp : MonoBehaviour {
	
	public	GUIManager	guiMan;
	
	public	UILabel		popUpLabel;
	public	UISprite	popUpBG;
	public	Transform	popUpGO;
	public	Transform	buttOK;
	public	Transform	buttCancel;
	public	Transform	popUpScale;
	
	public	bool		popUpActive;
	public	bool		popingUp;
	public	bool		popingOut;
	
	float				yPos;
	
	GameObject			getCalledWhenDone;
	string				getCommandWhenDone;
	
	void Start() {
		popUpGO.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Confirming later sends commandWhenDone to calledWhenDone. Only "yellow" and "red" tint the
	/// title; any other colour leaves it untinted.
	/// </summary>
	public IEnumerator Pop(string labelColor, bool okOnly, GameObject calledWhenDone, string commandWhenDone, string popLabel, string popMess) {
		getCalledWhenDone = calledWhenDone;
		getCommandWhenDone = commandWhenDone;
	
		guiMan.popUpDoneCallGO = calledWhenDone;
		guiMan.popUpDoneCommand = commandWhenDone;
		
		guiMan.displayingPopUp = true;
		popUpGO.gameObject.SetActive(true);
		
		string labelColCode = string.Empty;
		
		if(labelColor == "yellow") { labelColCode = "[ffc600]";}
		if(labelColor == "red") { labelColCode = "[e10000]";}
		
		// [-] closes the NGUI colour tag opened by labelColCode; the blank lines pad the text
		// inside the background.
		popUpLabel.text = "\n\n" + labelColCode + popLabel +  "[-]\n\n" + popMess +  "\n\n\n";
		
		// spread the label's text accross the width of the screen minus 64 pixels, reduces the fat, long bloat strings that pop ups can have and makes the text 'shot' for the popUp
		popUpLabel.lineWidth = Screen.width - 64;
		
		// calculate label's sprite height in terms of pixels
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds( popUpLabel.transform );
		// Label height times 24 places the buttons, e.g. a bounds height of 10 gives yPos 240, so
		// the buttons sit at -120 + 35 = -85.
		yPos = bounds.size.y * 24.0f;
		
		// set the popUp sprite's height and width - the width follows the width of the screen and height follows the label's
		popUpBG.transform.localScale = new Vector3(Screen.width - 60, bounds.size.y*22.0f, 1.0f);
		
		if(okOnly) {
			buttOK.localPosition = new Vector3(0, yPos*-0.5f + 35, 0);
			buttCancel.gameObject.SetActive(false);
		}
		else {
			// re position ok and cancel buttons
			buttCancel.gameObject.SetActive(true);
			buttOK.localPosition = new Vector3(buttOK.localPosition.x, (yPos*-0.5f) + 35, 0);
			buttCancel.localPosition = new Vector3(buttCancel.localPosition.x, (yPos*-0.5f) + 35, 0);
		}
		
		// Starts almost invisible; Update grows it to full size while popingUp is true.
		popUpScale.localScale = new Vector3(0.05f, 0.05f, 0.05f);
		popUpActive = true;
		popingUp = true;
		popingOut = false;
		return null;
	}
	
	/// <summary>
	/// Only sets the shrink flag; Update hides the popup and clears displayingPopUp once the scale
	/// drops to 0.05.
	/// </summary>
	public void ClosePopUp(bool withCommand) {
		popingUp = false;
		popingOut = true;
		
		// Cancel passes false, so the command is sent only on confirm and only when a receiver was
		// given.
		if(withCommand && getCalledWhenDone) {
			getCalledWhenDone.SendMessage( getCommandWhenDone );
		}
	}
	
	void Update() {
		if(popUpActive) {
			if(popingUp) {
				// Lerp never quite reaches 1, so the scale snaps to 1 once within 0.05.
				if(popUpScale.localScale.x < 1 - 0.05f) {
					popUpScale.localScale = Vector3.Lerp(popUpScale.localScale, new Vector3(1f,1f,1f), Time.deltaTime * 10);
				}
				else {
					popUpScale.localScale = new Vector3(1f,1f,1f);
					popingUp = false;
				}	
			}
			
			if(popingOut) {
				if(popUpScale.localScale.x > 0.05f) {
					popUpScale.localScale = Vector3.Lerp(popUpScale.localScale, Vector3.zero, Time.deltaTime * 10);
				}
				else {
					popUpGO.gameObject.SetActive(false);
					popingOut = false;
					popUpActive = false;
					
					guiMan.displayingPopUp = false;
				}	
			}
		}
	}
}
