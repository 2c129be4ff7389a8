using UnityEngine;

/// <summary>
/// This is a simple example of how you can use the equipment system.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// No items? Bail out
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		// Equip a random item at random quality and item level
		int qualityCount = 12;
		// The index into the first database's list is also passed as the item ID.
		int id = Random.Range(0, items.Count);
		var db = items[id];
		InvGameItem gi = new InvGameItem(id, db);
		// The integer Random.Range excludes 12, giving qualities 0 to 11.
		gi.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
		gi.itemLevel = NGUITools.RandomRange(db.minItemLevel, db.maxItemLevel);
		equipment.Equip(gi);
	}
}
