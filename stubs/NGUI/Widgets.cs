// Stand-in for the widget library's widgets, layout and helpers, written from the callers in src/.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text;
	public int lineWidth;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIInput : MonoBehaviour
{
	public string mText;
}

public class UICamera : MonoBehaviour { }

public class UIRoot : MonoBehaviour
{
	public int manualHeight, maximumHeight;
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UIButtonRotation : MonoBehaviour
{
	public Transform tweenTarget;
}

// Setting the selection writes the label and sends functionName with the value to eventReceiver
public class UIPopupList : MonoBehaviour
{
	public UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	[SerializeField] string mSelection;

	public string selection
	{
		get { return mSelection; }
		set
		{
			mSelection = value;
			if (textLabel != null) textLabel.text = value;
			if (eventReceiver != null && functionName != string.Empty) eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Setting the value (0..1) sends functionName with the value to eventReceiver
public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	[SerializeField] float mValue;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			if (eventReceiver != null && functionName != string.Empty) eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Lays the active children out top-down in name order, columns to a row
public class UITable : MonoBehaviour
{
	public int columns;

	public void Reposition()
	{
		Transform[] items = Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i)).Where(t => t.gameObject.activeSelf).OrderBy(t => t.name).ToArray();
		float width = 0, height = 0;
		foreach (Transform t in items)
		{
			Vector3 size = Vector3.Scale(NGUIMath.CalculateRelativeWidgetBounds(t).size, t.localScale);
			width = Mathf.Max(width, size.x);
			height = Mathf.Max(height, size.y);
		}
		int perRow = columns > 0 ? columns : 1;
		for (int i = 0; i < items.Length; i++)
		{
			items[i].localPosition = new Vector3(i % perRow * width, -(i / perRow) * height, 0);
		}
	}
}

// Moves its target with the pointer on the screen while enabled (a unit a pixel under this scene's cameras)
public class UIDragObject : MonoBehaviour
{
	public Transform target;

	void OnDrag(Vector2 delta)
	{
		if (enabled && target != null) target.position += (Vector3)delta;
	}
}

// Moves toward target each frame and, once there, sends callWhenFinished to eventReceiver
public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void Update()
	{
		transform.localPosition = Vector3.Lerp(transform.localPosition, target, strength * Time.deltaTime);
		if (Vector3.Distance(transform.localPosition, target) < 0.5f)
		{
			transform.localPosition = target;
			enabled = false;
			if (eventReceiver != null && callWhenFinished != string.Empty) eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Writes the text into the label beside it, on the current device
public class UITooltip : MonoBehaviour
{
	public static void ShowText(string text)
	{
		UITooltip tip = Object.FindObjectOfType(typeof(UITooltip)) as UITooltip;
		if (tip != null) tip.GetComponent<UILabel>().text = text ?? string.Empty;
	}
}

public static class NGUIMath
{
	// A label measures half a unit a character wide and a unit a line high, a sprite or texture one unit square
	public static Bounds CalculateRelativeWidgetBounds(Transform t)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in Widgets(t))
		{
			UILabel label = w as UILabel;
			string[] lines = label == null || string.IsNullOrEmpty(label.text) ? null : label.text.Split('\n');
			Vector2 size = label == null ? new Vector2(1, 1) : lines == null ? new Vector2(0, 0) : new Vector2(lines.Max(l => l.Length) * 0.5f, lines.Length);
			foreach (Vector3 corner in new[] { new Vector3(0, 0), new Vector3(size.x, -size.y) })
			{
				Vector3 p = t.InverseTransformPoint(w.transform.TransformPoint(corner));
				min = any ? new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0) : p;
				max = any ? new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0) : p;
				any = true;
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	static System.Collections.Generic.IEnumerable<UIWidget> Widgets(Transform t)
	{
		UIWidget own = t.GetComponent<UIWidget>();
		if (own != null) yield return own;
		for (int i = 0; i < t.childCount; i++)
		{
			foreach (UIWidget w in Widgets(t.GetChild(i))) yield return w;
		}
	}
}

public static class NGUITools
{
	// The maximum is included
	public static int RandomRange(int min, int max) { return Random.Range(min, max + 1); }
}
