/*
 * A card showing one force's request or suggestion, with respond and vote actions passed through
 * NetworkManager. UpdateRequest fills a request card with alias, base, optional distance,
 * responders and text, and sizes the background to fit. UpdateSuggest fills a suggestion card with
 * its text and points. On each enable after Start, it looks up the owner's force by ownerID and
 * redraws.
 */
using UnityEngine;

public class RnSObject : MonoBehaviour
{
	public string ownerID;
	public int sPoint;
	public bool isRequest;

	public UILabel label;
	public UISprite bg;
	public string labelText;
	public NetworkManager netMan;

	public UISprite upMark;
	public UISprite downMark;

	
	public void UpdateRequest(Force f, Force myf)
	{
		string distanceDisplay = FindDistance(f, myf);

		string response = string.Empty;
		if (f.fResponders != string.Empty && f.fResponders != null)
		{
			response = "Responding: " + f.fResponders;
		}

		labelText = f.fRequest;
		label.text = "[ " + f.fAlias + " ] " + f.fBase + distanceDisplay + "\n" + response + "\n\n" + labelText + "\n";
		bg.color = f.fColr;

		ownerID = f.netID;
		isRequest = true;

		// The background height is the label height times 17.
		float yExpand = NGUIMath.CalculateRelativeWidgetBounds(label.transform).size.y * 17f;
		bg.transform.localScale = new Vector3(bg.transform.localScale.x, yExpand, bg.transform.localScale.z);
	}

	public void UpdateSuggest(Force f)
	{
		sPoint = f.fSuggestPoint;
		labelText = f.fSuggest;
		label.text = labelText + "\n\n";
		bg.color = f.fColr;

		ownerID = f.netID;
		isRequest = false;
	}

	string FindDistance(Force f, Force myf)
	{
		// A distance is shown only when both forces are on the same continent, both have a
		// position (no 9999 marker), and they are different forces.
		if (f.fContinent != myf.fContinent || f.fPosX.Contains("9999") || myf.fPosX.Contains("9999") || f.netID == myf.netID)
		{
			return string.Empty;
		}

		Vector2 pos1 = new Vector2(float.Parse(f.fPosX), float.Parse(f.fPosY));
		Vector2 pos2 = new Vector2(float.Parse(myf.fPosX), float.Parse(myf.fPosY));

		// For example, positions (0,0) and (30,40) give " ( 50 m ) ".
		return " ( " + Mathf.RoundToInt(Vector2.Distance(pos1, pos2)) + " m ) ";
	}

	void Start()
	{
		netMan = GameObject.FindGameObjectWithTag("MASTER").GetComponent("NetworkManager") as NetworkManager;
	}

	void OnEnable()
	{
		// netMan is set in Start, so the first enable, which runs before Start, skips the redraw.
		if (netMan != null && isRequest)
		{
			UpdateRequest(netMan.ForceForComp(ownerID), netMan.myForce);
		}
		if (netMan != null && !isRequest)
		{
			UpdateSuggest(netMan.ForceForComp(ownerID));
		}
	}

	void Respond()
	{
		netMan.RespondTo(ownerID);
	}

	void DownVote()
	{
		// If the down mark is hidden, this sends a down vote; if it is shown, it sends an up vote
		// to cancel the earlier one.
		if (downMark.alpha == 0)
		{
			netMan.DownVoteTo(ownerID);
		}
		else
		{
			netMan.UpVoteTo(ownerID);
		}
	}

	void UpVote()
	{
		// Mirror of DownVote: casts an up vote, or a down vote when the up mark is already
		// showing.
		if (upMark.alpha == 0)
		{
			netMan.UpVoteTo(ownerID);
		}
		else
		{
			netMan.DownVoteTo(ownerID);
		}
	}
}
