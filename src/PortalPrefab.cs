/*
 * One row in the portal list: shows a host's name, player count and description, and switches
 * between open and closed on each Expand call. Opening a row closes any other open row and stores
 * its index in NetworkManager.selectPortalIndex, which Connect uses. Closing it resets that index
 * to -99.
 */
using UnityEngine;

public class PortalPrefab : MonoBehaviour
{
	public NetworkManager netMan;
	public BoxCollider collida;

	public int index;
	public UILabel label;
	public UILabel labelDescr;
	public UISprite bg;

	float yExpand;
	public bool expanded;

	public void PortalInfo(int indexGet, string nameGet, int connectedMembers, string descrGet, NetworkManager netManGet)
	{
		index = indexGet;
		label.text = nameGet + " (" + connectedMembers + ")";
		labelDescr.text = descrGet + "\n";

		netMan = netManGet;
		yExpand = NGUIMath.CalculateRelativeWidgetBounds(labelDescr.transform).size.y;

		labelDescr.color = new Color(labelDescr.color.r, labelDescr.color.g, labelDescr.color.b, 0);
		labelDescr.transform.localScale = new Vector3(labelDescr.transform.localScale.x, 0, labelDescr.transform.localScale.z);
		label.lineWidth = labelDescr.lineWidth = Screen.width -270;

		// Setting expanded first makes Expand take its closing branch, so every new row starts
		// closed with its description hidden.
		expanded = true;
		Expand();
	}


	public void Expand()
	{
		if (expanded == false)
		{
			// Each other open row closes through its own Expand, so opening this row leaves only
			// this row open.
			foreach (PortalPrefab comp in netMan.allPortals)
			{
				if (comp.expanded)
				{
					comp.SendMessage("Expand");
				}
			}
			
			print("selectPortalIndex " + index);
			
			netMan.selectPortalIndex = index;

			labelDescr.transform.localScale = new Vector3(22f, 22f, 1);

			yExpand = NGUIMath.CalculateRelativeWidgetBounds(labelDescr.transform).size.y * 22f;
			// The background grows by the description height scaled by 22, matching the label's 22
			// scale.
			bg.transform.localScale = new Vector3(Screen.width - 250, bg.transform.localScale.y + yExpand, (bg.transform.localScale.z));

			labelDescr.color = new Color(labelDescr.color.r, labelDescr.color.g, labelDescr.color.b, 1);

			collida.size = bg.transform.localScale;
			// The collider matches the background and is centred half its height down, because the
			// background extends downward from the row origin.
			collida.center = new Vector3(collida.center.x, bg.transform.localScale.y * -0.5f, collida.center.z);

			this.transform.parent.SendMessage("Reposition");

			expanded = true;
			bg.color = Color.green;
		}
		else
		{
			netMan.selectPortalIndex = -99;

			labelDescr.transform.localScale = new Vector3(22f, 0, 1);
			bg.transform.localScale = new Vector3(Screen.width - 250, 57f, bg.transform.localScale.z);

			labelDescr.color = new Color(labelDescr.color.r, labelDescr.color.g, labelDescr.color.b, 0);

			collida.size = bg.transform.localScale;
			collida.center = new Vector3(collida.center.x, bg.transform.localScale.y * -0.5f, collida.center.z);

			this.transform.parent.SendMessage("Reposition");

			expanded = false;
			bg.color = Color.yellow;
		}
	}
}
