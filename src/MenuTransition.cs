/*
 * Switches between two MenuPages in three phases, each chained by a SpringPosition's finish
 * callback. The old page springs off-screen, then the new page is placed on the opposite side and
 * springs to the centre, and finally GUIManager.currentMenu is updated. UI input stays off and
 * notDone stays true between TransitionStart and TransitionThirdPhase.
 */
using UnityEngine;

public class MenuTransition : MonoBehaviour {

	public	GUIManager		guiMan;
	public	UICamera		guiCam;
	
	private	MonoBehaviour	tmpComp;
	
	public	bool			notDone;
	
	public	enum TransitionType {
									SlideInOut
								};
	
	public	TransitionType	transitionType;
	
	public	bool			slideVertical;
	
	MenuPage				menuFrom;
	MenuPage				menuTo;
	
	public	Vector3			posTo;
		
	public	int				deeper;
	
	public	int				strength			= 16;
	
	public void TransitionStart(MenuPage mFrom, MenuPage mTo, bool goDeeper) {
		notDone = true;
		
		// Turning off the NGUI event camera blocks clicks while the pages are moving.
		guiCam.enabled = false;
		
		menuFrom = mFrom;
		menuTo = mTo;

		guiMan.menuLevel = mTo.level;
		guiMan.CheckSubButts();
		
		if(goDeeper) {
			deeper = 1;
		}
		else {
			deeper = -1;
		}
		
		if(transitionType == TransitionType.SlideInOut) {
			
			if(slideVertical) {
				posTo = new Vector3(0, Screen.height * deeper, 0);
			}
			else {
				// Going deeper on an 800-pixel-wide screen sends the old page to x = -800, and
				// going back sends it to +800.
				posTo = new Vector3(Screen.width * -1 * deeper, 0, 0);
			}
			SpringPosition springP = mFrom.gameObject.AddComponent("SpringPosition") as SpringPosition;
			springP.target = posTo;
			springP.eventReceiver = gameObject;
			springP.callWhenFinished = "TransitionSecondPhase";
			springP.strength = strength;
			tmpComp = springP;			
		}
	}
	
	public void TransitionSecondPhase() {
		// tmpComp holds the spring from the phase just finished, so it is removed before the next
		// spring is added.
		Destroy(tmpComp);
	
		// turn off 'from' menu and activate 'to' menu
		menuFrom.gameObject.SetActive(false);
		menuTo.gameObject.SetActive(true);
		
		if(transitionType == TransitionType.SlideInOut) {
		
			if(slideVertical) {
				menuTo.transform.localPosition = new Vector3(0, Screen.height * -1 * deeper, 0);
			}
			else {
				// The new page starts on the side opposite to where the old page left, for example
				// +800 when going deeper, so both pages move the same way.
				menuTo.transform.localPosition = new Vector3(Screen.width * deeper, 0, 0);
			}

			posTo = Vector3.zero;
			SpringPosition springP = menuTo.gameObject.AddComponent("SpringPosition") as SpringPosition;
			springP.target = posTo;
			springP.eventReceiver = gameObject;
			springP.callWhenFinished = "TransitionThirdPhase";
			springP.strength = strength;

			tmpComp = springP;
		}
	}
	
	public void TransitionThirdPhase() {
		Destroy(tmpComp);
		
		guiMan.currentMenu = menuTo;
		
		// GUIManager ignores Back while this flag is true.
		notDone = false;
		
		guiCam.enabled = true;
	}
	
	
}
