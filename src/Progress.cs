/*
 * Animated progress bar. ProgressTo sets a target width and shows the bars, and Update grows fg
 * toward that target while sliding the bars in. When fg nears full screen width, the bars slide
 * out of view and the display stops.
 */
using UnityEngine;

public class Progress : MonoBehaviour {
	
	public	bool		isProgressing;
	public	Transform	bg;
	public	Transform	fg;
	public	Transform	fg2;
	public	float		dest;
	
	public	Transform	allBars;
	
	void Start() {
		allBars.gameObject.SetActive(false);
	}
	
	public void StartDisp() {
		allBars.gameObject.SetActive(true);
		// Resetting fg to zero width makes each run start empty.
		fg.localPosition = fg2.localPosition = Vector3.zero;
		fg.localScale = new Vector3(0, fg.localScale.y, fg.localScale.z);
		allBars.localPosition = new Vector3(0, -32, 0);
		
		isProgressing = true;
	}
	
	public void StopDisp() {
		isProgressing = false;
		allBars.gameObject.SetActive(false);
	}
	
	public void ProgressTo(float percent) {
		if(!isProgressing) {
			StartDisp();
		}
		// The percent runs from 0 to 100 and maps to pixels: on an 800-pixel-wide screen, 50 gives
		// dest = 400.
		dest = Screen.width * percent * 0.01f;
	}

	void Update() {
		if(isProgressing) {
			// A Lerp toward the full width only approaches it, so stopping at width minus 1 lets a
			// 100% target actually finish.
			if(fg.localScale.x < Screen.width-1) {
				
				if(allBars.localPosition.y < -1) {
					allBars.localPosition = new Vector3(0f, Mathf.Lerp(allBars.localPosition.y, 0, Time.deltaTime*10), 0);
				}
				else {
					allBars.localPosition = Vector3.zero;
				}
				
				fg.localScale = new Vector3( Mathf.Lerp(fg.localScale.x, dest, Time.deltaTime*2), fg.localScale.y, fg.localScale.z );
				fg2.localPosition = new Vector3( Mathf.Lerp(fg2.localPosition.x, dest, Time.deltaTime*2), 0, 0);
				
				// fg2 narrows toward zero and resets to full width once it drops under 5 pixels,
				// then narrows again.
				if(fg2.localScale.x > 5f) {	
					fg2.localScale = new Vector3( Mathf.Lerp(fg2.localScale.x, 0, Time.deltaTime*1), fg2.localScale.y, fg2.localScale.z );
				}
				else {
					fg2.localScale = new Vector3(Screen.width, fg2.localScale.y, fg2.localScale.z);
				}
			}
			else {
				if(allBars.localPosition.y > -32)
				{
					// The Lerp aims at -33 so the position passes -32 and the branch below can end
					// the display.
					allBars.localPosition = new Vector3(0, Mathf.Lerp(allBars.localPosition.y, -33, Time.deltaTime*10), 0);
				}
				else {
					allBars.localPosition = new Vector3(0, -32, 0);
					StopDisp();
				}
			}
		}
	}
	
}
