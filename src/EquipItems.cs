using UnityEngine;

/// <summary>
/// This is just a simple script that's used for testing the equipment system.
/// It just adds a few items on start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();

			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int qualityCount = 12;

			// IDs that are not found in the database are logged and skipped.
			for (int i = 0, b = itemIDs.Length; i < b; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem db = InvDatabase.FindByID(itemID);

				if (db != null)
				{
					InvGameItem gi = new InvGameItem(itemID, db);
					// Random.Range with ints excludes the upper bound, so quality is 0 to 11.
					gi.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
					gi.itemLevel = NGUITools.RandomRange(db.minItemLevel, db.maxItemLevel);
					eq.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}
		// Removes only this component, so the items are equipped once, including when no IDs are
		// set.
		Destroy(this);
	}
}
