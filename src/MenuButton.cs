/*
 * Inspector data that GUIManager.ButtClick reads: the button type, the target page and a command
 * string.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {
	
	public	enum	Type {
						ToMenuButton,
						Confirm,
						Cancel,
						Quit,
						Back,
						InterAppsAction,
						Other
						};
	
	public	Type		type;
	public	MenuPage	toMenuGO;
	public	string		commandString;
	
}
