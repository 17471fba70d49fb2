/*
 * Fits a UIPanel's clip area to the screen minus four margins, and can set a table's column count
 * from the width left over. It recalculates in Start and each time the object is enabled.
 */
using UnityEngine;

public class PanelPad : MonoBehaviour
{
	UIPanel panel;

	public int top;
	public int bot;
	public int left;
	public int right;

	public bool caculateItemColumns;
	public UITable table;
	public int itemWidth;

	// Use this for initialization
	void Start ()
	{
		panel = this.GetComponent("UIPanel") as UIPanel;
		// OnEnable runs before Start, so on the first enable the panel is still null and its clip
		// is skipped; this call applies it.
		Caculate();
	}

	void OnEnable()
	{
		Caculate();
		gameObject.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
	}

	void Caculate()
	{
		float currentWidth = Screen.width;
		float currentHeight = Screen.height;

		// Places the panel's top-left corner at (left, -top).
		transform.localPosition = new Vector3(left, top * -1, 0f);
		
		Vector2 offseted = new Vector2(currentWidth - left - right, currentHeight - top - bot);

		// For example, an 800x600 screen with margins of 10 gives an area of 780x580 and a clip
		// centre of (390, -290).
		Vector2 center = new Vector2(offseted.x * 0.5f, offseted.y * -0.5f);

		if (panel != null)
		{
			panel.clipRange = new Vector4(center.x, center.y, offseted.x, offseted.y);
		}

		if (caculateItemColumns)
		{
			// For example, a width of 780 with itemWidth 200 gives 3 columns.
			table.columns = Mathf.FloorToInt(offseted.x / itemWidth);
			table.SendMessage("Reposition");
		}
	}
}
