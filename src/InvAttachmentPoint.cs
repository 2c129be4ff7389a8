using UnityEngine;

/// <summary>
/// Attached objects to the game object that serve as attachment points for the equipment system.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	/// <summary>
	/// The slot in which the attached object will be placed into, such as OffHand or RightHand.
	/// </summary>

	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the specified object to this attachment point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Attaching the same prefab again keeps and returns the existing child without creating a
		// new one.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			// Destroy the previous child
			if (mChild != null) Destroy(mChild);

			// Instantiate a new child
			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				ct.parent = t;
				// The local transform is reset after parenting, so the model sits exactly on the
				// point whatever its prefab scale.
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
