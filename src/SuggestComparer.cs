/*
 * Orders RnSObject items by ascending sPoint, so a sort places the lowest points first.
 */
using UnityEngine;
using System.Collections;



public class SuggestComparer : System.Collections.Generic.IComparer<RnSObject> 
{
	public int Compare(RnSObject x, RnSObject y)
	{
		if(x.sPoint > y.sPoint) return 1;
		if(x.sPoint == y.sPoint) return 0;
		if(x.sPoint < y.sPoint) return -1;
		return 0;
	}
}
