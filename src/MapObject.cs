using UnityEngine;
using System.Collections;


public class MapObject : MonoBehaviour 
{
	//image type
	public int typeIndex;
	
	//If carry Waypoint, object is still there
	public float timer;

	//these two are forusing network comunications
	public string ownerID;
	public string objID;
	
	//initial size for scaling
	public float initSize;
	public float scaleFactor;
	
	//this is for deleting self by check if above trash can
	public CommGUI comGui;
	//previous one?
	public string prevID;
	//next one
	public string nextID;
	

	//previous one to set arrow
	public Transform wayLine;
	public Transform prevParent;
	public Transform nextParent;
	//this is on next one
	public Transform nextWayLine;
	
	public bool isBeingMoved;
	
	//for painting owner marks
	public UISprite[] ownerMarks;
	
	
	//for adding a rotation button that makes a trash can
	public UIButtonRotation trashBodyRot;
	public UIButtonRotation trashCapRot;
	
	
	public void Scale(float factor)
	{
		//this sentence ensures that initSize can only be set once
		if(initSize == 0) initSize = transform.localScale.x;
		scaleFactor = factor;
		
		// Objects shrink as the zoom factor grows; at factor 2 an initial size of 10 becomes 5.
		transform.localScale = new Vector3(initSize / scaleFactor, initSize / scaleFactor, 1);
		
		//always lossy scale, weird solution 
		if(typeIndex == 4)
		{
			UpdateWayLines();
		}
	}
	
	
	
	public void UpdateTimer()
	{
		// Sets the expiry time to ten minutes from now.
		timer = Time.time + 600;
	}
	
	
	public void BeMoved()
	{
		isBeingMoved = true;
		FindOthers();
	}
	
	
	public void DoneBeMoved()
	{
		isBeingMoved = false;
		UpdateWayLines();
	}
	
	
	void LateUpdate()
	{
		if(isBeingMoved)
		{
			UpdateWayLines();
		}
	}
	
	
	
	//at beginning, the typeIndex is set so that 
	//the component can know whether there are is assigned
	public void FindOthers()
	{
		//previous
		if(prevID != string.Empty && prevParent == null)
		{
			foreach(MapObject m in comGui.allMapObjs)
			{
				if( m.ownerID == ownerID && m.objID == prevID)
				{
					prevParent = m.transform;
					break;
				}
			}
		}
		
		//next is basically finding the guy and its wayline
		if(nextID != string.Empty && nextParent == null)
		{
			foreach(MapObject m in comGui.allMapObjs)
			{
				if( m.ownerID == ownerID && m.objID == nextID)
				{
					nextParent = m.transform;
					nextWayLine = nextParent.Find("WayLine");
					break;
				}
			}
		}
	}
	
	
	//update wayline
	public void UpdateWayLines()
	{

		
		//either is not there, just hide
		if(prevParent == null)
		{
			// With no previous waypoint the line is collapsed to a short fixed stub.
			wayLine.localScale = new Vector3(15, 1 , 1); 
		}
		
		
		//for all we have to calculate distance according to internal position
		//this is previous one
		if(prevParent != null)
		{
			//first on previous one
			//target positio
			Quaternion lookat = Quaternion.LookRotation(wayLine.position - prevParent.position, Vector3.forward);
			// Only the z and w parts of the rotation are kept, so the line turns within the map
			// plane.
			lookat.x = 0;
			lookat.y = 0;
			wayLine.rotation = lookat;
			wayLine.localScale = new Vector3(wayLine.localScale.x,
												Vector3.Distance(this.transform.localPosition, prevParent.localPosition) * scaleFactor,
												1);
		}

		
		//this is next one
		if(nextParent != null)
		{
			//target positio
			Quaternion lookat = Quaternion.LookRotation(nextWayLine.position - this.transform.position, Vector3.forward);
			lookat.x = 0;
			lookat.y = 0;
			
			nextWayLine.rotation = lookat;
			// The next line's width copies this object's line width, and its length runs back to
			// this object.
			nextWayLine.localScale = new Vector3(wayLine.localScale.x,
												Vector3.Distance(nextParent.localPosition, transform.localPosition) * scaleFactor,
												1);
		}
		
		
		
		
	}
	
	
	public void PaintOwnerColor(Color col)
	{
		for(int i = 0 ; i <  ownerMarks.Length; i++)
		{
			ownerMarks[i].color = col;
		}
		
		
	}
	
	
	void OnEnable()
	{
		if(typeIndex == 4)
		{
			if(comGui == null) comGui = GameObject.FindGameObjectWithTag("MASTER").GetComponent("CommGUI") as CommGUI;
			// A line height of 2 or less is taken to mean the line was never laid out, so links
			// are looked up again.
			if( wayLine.localScale.y <= 2)
			{
				FindOthers();
				UpdateWayLines();
				Scale(comGui.zoomRawValue);
			}
		}
		
		
		
		if(comGui != null) Scale(comGui.zoomRawValue);
		else
		{
			comGui = GameObject.FindGameObjectWithTag("MASTER").GetComponent("CommGUI") as CommGUI;
			// comGui is fetched from the MASTER object when it was not assigned.
			Scale(comGui.zoomRawValue);
		}
	}
	
	
	//max life length
	IEnumerator Start()
	{
		if(initSize == 0) initSize = transform.localScale.x;
		
		UpdateTimer();
		
		
		
		// Waiting lets other map objects register in comGui.allMapObjs before links are searched
		// for.
		yield return new WaitForSeconds(0.2f);
		if(typeIndex == 4)
		{
			FindOthers();
			UpdateWayLines();
			Scale(comGui.zoomRawValue);
		}
		
		if(comGui != null) Scale(comGui.zoomRawValue);
		else
		{
			comGui = GameObject.FindGameObjectWithTag("MASTER").GetComponent("CommGUI") as CommGUI;
			Scale(comGui.zoomRawValue);
		}
	}
	
	
	
	
	
	void CheckRelease()
	{
		comGui.CheckRemoveMapObj(transform, ownerID, objID);
	}
	
	
	
			
			

	public void AddTrashCan(Transform body, Transform cap)
	{
		if(trashBodyRot != null) trashBodyRot.tweenTarget = body;
		if(trashCapRot != null) trashCapRot.tweenTarget = cap;
	}
	

}
