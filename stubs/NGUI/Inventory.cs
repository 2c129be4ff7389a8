// Stand-in for the NGUI example inventory (InvBaseItem, InvGameItem, InvEquipment, InvDatabase, UIItemSlot,
// UIItemStorage) that src's UIEquipmentSlot, UIStorageSlot, EquipItems and EquipRandomItem build on.
// Written from those callers: item definitions in databases, equipping into a slot, slots that swap on click,
// and the model of an equipped item handed to src's InvAttachmentPoint of its slot.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>An item definition held by an InvDatabase.</summary>
[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Head, Body, Hands, Feet, Trinket }

	public int id;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	/// <summary>The model shown at the attachment point of its slot while the item is equipped.</summary>
	public GameObject attachment;
}

/// <summary>One item instance: a definition with a quality (12 grades) and an item level.</summary>
[Serializable]
public class InvGameItem
{
	public enum Quality { Junk, Poor, Worn, Common, Fine, Good, Superior, Rare, Masterwork, Epic, Legendary, Mythic }

	public Quality quality = Quality.Common;
	public int itemLevel = 1;
	[SerializeField] int mBaseItemID;
	[SerializeField] InvBaseItem mBaseItem;

	InvGameItem() { }

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		mBaseItemID = id;
		mBaseItem = baseItem;
	}

	public int baseItemID { get { return mBaseItemID; } }
	public InvBaseItem baseItem { get { return mBaseItem; } }
	public string name { get { return mBaseItem != null ? mBaseItem.name : null; } }
}

/// <summary>The items a character wears, one per slot; each slot's InvAttachmentPoint below shows the model of its item.</summary>
public class InvEquipment : MonoBehaviour
{
	[SerializeField] List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> equippedItems { get { return mItems; } }

	/// <summary>Puts item into its own slot; returns what was there, or the item itself if it has no slot.</summary>
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null || item.baseItem.slot == InvBaseItem.Slot.None) return item;
		return Replace(item.baseItem.slot, item);
	}

	/// <summary>Puts item (or nothing, for null) into slot and returns the previous one; an item made for another slot is returned unchanged.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None) return item;
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
		InvGameItem prev = GetItem(slot);
		mItems.RemoveAll(i => i.baseItem.slot == slot);
		if (item != null) mItems.Add(item);
		// The InvAttachmentPoints of this slot under the equipment (src's class, named here by reflection)
		// attach the item's model; an emptied slot hands them none.
		foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
		{
			FieldInfo point = b.GetType().Name == "InvAttachmentPoint" ? b.GetType().GetField("slot") : null;
			if (point != null && (InvBaseItem.Slot)point.GetValue(b) == slot)
				b.GetType().GetMethod("Attach").Invoke(b, new object[] { item != null ? item.baseItem.attachment : null });
		}
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return mItems.Find(i => i.baseItem.slot == slot);
	}
}

/// <summary>A list of item definitions. Every enabled database is in InvDatabase.list, in the order they were enabled.</summary>
public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mList = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list
	{
		get
		{
			mList.RemoveAll(d => d == null);
			return mList.ToArray();
		}
	}

	/// <summary>The first definition with this id in any enabled database, or null.</summary>
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
		{
			InvBaseItem item = db.items.Find(i => i != null && i.id == id);
			if (item != null) return item;
		}
		return null;
	}

	void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }
	void OnDisable() { mList.Remove(this); }
}

/// <summary>
/// A slot showing one item. Clicking it swaps the item held by the cursor with the slot's item
/// (a slot that refuses the held item gives it back). label, if set, shows the slot's item name.
/// </summary>
public abstract class UIItemSlot : MonoBehaviour
{
	static InvGameItem mDraggedItem;

	public UILabel label;

	public static InvGameItem draggedItem { get { return mDraggedItem; } }

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		mDraggedItem = Replace(mDraggedItem);
		UpdateLabel();
	}

	void Update() { UpdateLabel(); }

	void UpdateLabel()
	{
		if (label == null) return;
		InvGameItem item = observedItem;
		label.text = item != null ? item.name : "";
	}
}

/// <summary>A fixed number of item places (maxItemCount); empty places hold null.</summary>
public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	[SerializeField] List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> items
	{
		get
		{
			while (mItems.Count < maxItemCount) mItems.Add(null);
			return mItems;
		}
	}

	public InvGameItem GetItem(int slot)
	{
		return slot >= 0 && slot < items.Count ? items[slot] : null;
	}

	/// <summary>Puts item into place slot and returns what was there; outside the places the item is returned unchanged.</summary>
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= items.Count) return item;
		InvGameItem prev = items[slot];
		items[slot] = item;
		return prev;
	}
}
