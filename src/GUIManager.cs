using UnityEngine;
using System.Collections;

public class GUIManager : MonoBehaviour {
	
	public	NetworkManager	netMan;
	public	Progress		progress;
	public	Toast			toast;
	public	MenuPopUp		popUp;
	public	MenuTransition	menuTransition;
	public	MenuPage		currentMenu;
	public	GameObject		buttBack;
	public	int				menuLevel;
	
	public	bool			displayingPopUp;
	
	[HideInInspector] public GameObject	popUpDoneCallGO;
	[HideInInspector] public string		popUpDoneCommand;

	public	GameObject[]	startActiveItem;
	public	GameObject[]	startInactiveItem;

	/// <summary>
	/// Runs as a coroutine so the listed items get their start state and the back button is checked
	/// before the one-second wait and Test.
	/// </summary>
	IEnumerator Start() {
		StartUpGUIInit();		
		
		// first check on the 'goBack' button
        CheckSubButts();
		
		yield return new WaitForSeconds(1.0f);
	    StartCoroutine(Test());
	}
	
	public void ProgressTo(float to) {
		progress.ProgressTo(to);
	}
	
	public void DisplayToast(string toastMess) {
		toast.StartCoroutine( toast.DisplayToast(toastMess) );
	}
	
	public void CheckSubButts() {																			// disable or enable the "back" button
        if(menuLevel == 0) {
			buttBack.SetActive(false);
		}
		else {
			buttBack.SetActive(true);
		}
	}
	
	/// <summary>
	/// The checks are separate ifs, so one click can both send its command and act on its type.
	/// Every button passed here must carry a MenuButton component.
	/// </summary>
	public void ButtClick(GameObject buttGO) {
		MenuButton buttMenuComp = buttGO.GetComponent("MenuButton") as MenuButton;							// get the 'MenuButton' script (attached to every button items in scene)
		
		if(buttMenuComp.commandString != string.Empty) {													// send a message if theres a command string in the 'MenuButton' script
			// DontRequireReceiver means a command with no matching method on this object is
			// ignored instead of logged as an error.
			gameObject.SendMessage(buttMenuComp.commandString, SendMessageOptions.DontRequireReceiver);
		}

		if(buttMenuComp.type == MenuButton.Type.ToMenuButton) {												// transition to another page if the button type is 'ToMenuButton'
			menuTransition.TransitionStart(currentMenu, buttMenuComp.toMenuGO, true);				// initiate transition, go 'deeper'
		}
		
		if (buttMenuComp.type == MenuButton.Type.Back && !menuTransition.notDone && !displayingPopUp) {		// transition to a previous page if the button type is 'Back' and no other transitions are occuring...
			MenuGoBack();																					// ... and no other popups are still displaying
		}
		
		if (buttMenuComp.type == MenuButton.Type.Quit) {													// quit application....
			Application.Quit();
		}
		
		if (buttMenuComp.type == MenuButton.Type.InterAppsAction) {											// launch Url / App...
			Application.OpenURL(buttMenuComp.commandString);
		}
		
		
		// some more checks
		if (buttMenuComp.type == MenuButton.Type.Cancel || (buttMenuComp.type == MenuButton.Type.Back && displayingPopUp)) {
			popUp.ClosePopUp(false);
		}
	
		if (buttMenuComp.type == MenuButton.Type.Confirm && displayingPopUp) {
			popUp.ClosePopUp(true);
		}
	}
	
	public void MenuGoBack() {																				// method for transition to a previous page AND initiates a goBack check
		// Precondition: currentMenu has a parentMenu carrying a MenuPage. False marks the slide as
		// going back.
		menuTransition.TransitionStart( currentMenu, currentMenu.parentMenu.GetComponent("MenuPage") as MenuPage, false );
	}

	void Update() {
        if(Input.GetKeyUp(KeyCode.A)) {
            Test();
        }
		
        // Escape, which is also the Android back key, acts like a click on the back button, so it
        // closes an open popup too.
        if(Input.GetKeyUp(KeyCode.Escape)) {
            ButtClick( buttBack );
        }
    }
	
	IEnumerator Test() {
		yield return new WaitForSeconds(0);
	}

	/// <summary>
	/// Forces each listed item's active state at startup, whatever it was saved as in the scene.
	/// </summary>
	public void StartUpGUIInit() {
		
		foreach(GameObject go in startActiveItem) {
			go.SetActive(true);
		}
		
		foreach(GameObject go in startInactiveItem) {
			go.SetActive(false);
		}
	}

}
