/*
 * Converts three slider values into map zoom speed, object scale speed and UI root height, and
 * keeps those slider values in PlayerPrefs. Start loads the saved values into the sliders. Each
 * change handler stores its raw value in a buffer field and recomputes everything through
 * CalculatePreApply. SaveOptions writes the buffers back.
 */
using UnityEngine;

public class OptionManager : MonoBehaviour
{
	public UISlider sliZoom;
	public UISlider sliScale;
	public UISlider sliUIscale;

	/// <summary>
	/// Either 1 or -1; it multiplies the zoom speed to reverse the zoom direction.
	/// </summary>
	int inverseZoom = 1;

	public float mapZoomSpeed;
	public float objScaleSpeed;

	public float mapZoomSpeedBuff;
	public float objScaleSpeedBuff;
	public float uiScaleBuff;

	public int uiScaleInt;
	public UIRoot[] allUIroot;

	void Start()
	{
		inverseZoom = PlayerPrefs.GetInt("inverseZoom") == 0 ? 1 : -1;
		sliZoom.sliderValue = PlayerPrefs.GetFloat("mapZoomSpeed");
		sliScale.sliderValue = PlayerPrefs.GetFloat("mapObjScaleSpeed");
		sliUIscale.sliderValue = PlayerPrefs.GetFloat("guiScale");

		CalculatePreApply();
	}

	public void ChangeMapZoomSpeed(float val)
	{
		mapZoomSpeedBuff = val;

		CalculatePreApply();
	}

	public void ChangeMapObjScaleSpeed(float val)
	{
		objScaleSpeedBuff = val;

		CalculatePreApply();
	}

	public void ChangeUIscale(float val)
	{
		uiScaleBuff = val;

		CalculatePreApply();
	}

	public void SetInverseZoom()
	{
		// Each call flips the saved choice
		PlayerPrefs.SetInt("inverseZoom", inverseZoom > 0 ? 1 : 0);

		if (PlayerPrefs.GetInt("inverseZoom") == 0)
		{
			inverseZoom = 1;
		}
		else
		{
			inverseZoom = -1;
		}

		CalculatePreApply();
	}

	void CalculatePreApply()
	{
		// For example, every slider at 0.5 gives zoom 1.05, object scale 1.1 and UI height 630;
		// moving the UI slider up makes the height smaller.
		mapZoomSpeed = (0.3f + mapZoomSpeedBuff * 1.5f) * inverseZoom;
		objScaleSpeed = 2f - (objScaleSpeedBuff * 1.8f);

		uiScaleInt = Mathf.RoundToInt(780f - (300f * uiScaleBuff));
		foreach (UIRoot comp in allUIroot)
		{
			// Manual and maximum height are set to the same value so every root uses that exact
			// height.
			comp.manualHeight = comp.maximumHeight = uiScaleInt;
		}

	}

	public void SaveOptions()
	{
		PlayerPrefs.SetFloat("mapZoomSpeed", mapZoomSpeedBuff);
		PlayerPrefs.SetFloat("mapObjScaleSpeed", objScaleSpeedBuff);
		PlayerPrefs.SetFloat("guiScale", uiScaleBuff);
	}
}
