using UnityEngine;

/// <summary>
/// By attaching this script to an empty game object, you essentially create an attachment point.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot = InvBaseItem.Slot.None;
	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach a new child game object, destroying the previous one.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// The same prefab again keeps the current child; null removes it without creating another.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
			{
				Destroy(mChild);
			}

			if (mPrefab != null)
			{
				mChild = Instantiate(mPrefab, transform.position, transform.rotation) as GameObject;
				Transform t = mChild.transform;
				// After parenting, the local transform is reset so the child sits exactly on the
				// point, facing its way, at the prefab's own scale.
				t.parent = transform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
