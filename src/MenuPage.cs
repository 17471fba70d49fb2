/*
 * Page data: TransitionStart copies level into menuLevel, and Back returns to parentMenu.
 */
using UnityEngine;

public class MenuPage : MonoBehaviour {
	
	public	enum Type {
						Home,
						Standard,
						PopUp,
						Toast
					  };
	
	public	Type		type;
	
	public	int			level;
	public	GameObject	parentMenu;
}
