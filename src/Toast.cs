using UnityEngine;
using System.Collections;

public class Toast : MonoBehaviour {

	public	Transform	toastGO;
	public	UILabel		toastDisp;
	public	UISprite	toastBG;

	float				yPos;
	float				xScale;
	bool				toastActive;
	bool				toastMoveIn;
	
	void Start() {
		toastGO.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Only one toast shows at a time; a call made while one is active retries every half second
	/// until it is free.
	/// </summary>
	public IEnumerator DisplayToast(string toastMess) {
		if(!toastActive) {
			toastGO.gameObject.SetActive(true);
			
			toastDisp.text = toastMess + "\n\n";

			// spread the label's text accross the width of the screen minus 64 pixels, 
			// reduces the fat, long bloat strings that textboxes can have and makes the text 'shot' for the toastBox
			toastDisp.lineWidth = Screen.width - 64;	
			
			// calculate label's sprite height in terms of pixels
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds( toastDisp.transform );
			// The toast starts yPos above its rest point, slides to 0, then after two seconds
			// slides back up and is hidden.
			yPos = (bounds.size.y * 18);
			xScale = (bounds.size.x * 18);
			
			// set the toast sprite's height and width - the width follows the label's width and height follows the label's
			toastBG.transform.localScale = new Vector3(xScale, bounds.size.y * 16.0f + 40, 1.0f);
			
			toastGO.localPosition = new Vector3(0, yPos, 0);
			
			toastActive = true;
			toastMoveIn = true;
			
			// toastActive stays true until Update finishes the slide out, so a waiting toast also
			// waits for that.
			yield return new WaitForSeconds(2.0f);
			
			toastMoveIn = false;
		}
		else {
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(DisplayToast(toastMess));
		}
	}
	
	void Update() {
		if(toastActive) {
			if(toastMoveIn) {
				if(toastGO.localPosition.y > 0.1f) {				// inMove
					toastGO.localPosition = new Vector3(0, Mathf.Lerp(toastGO.localPosition.y, 0, Time.deltaTime*10), 0);
				}
			}
			else {
				if(toastGO.localPosition.y < yPos - 0.1f) {			// outMove
					toastGO.localPosition = new Vector3(0, Mathf.Lerp(toastGO.localPosition.y, yPos, Time.deltaTime*10), 0);
				}
				else {
					toastActive = false;
					
					toastGO.gameObject.SetActive(false);
				}
			}	
		}
	}
	
}
