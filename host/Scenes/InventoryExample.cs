// Scene "InventoryExample": NGUI's example inventory scripts in src, which nothing in the game starts
// (the host starts at it with `--scene InventoryExample`). An item database (sword, axe, shield, each
// with a model), a character whose EquipItems equips the sword at its start, with attachment points
// for the weapon and the shield, a button that equips a random item, the weapon's equipment slot and
// two storage places (the axe in the first). Clicking a slot swaps its item with the one held; an
// equipped item's model is the clone under its attachment point (`point SwordModel*`).
using UnityEngine;

namespace GameHost.Scenes
{
	public static class InventoryExample
	{
		public static void Build()
		{
			Kit.Obj("Main Camera", null, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
			InvDatabase database = Kit.Obj("Database").AddComponent<InvDatabase>();
			foreach (string name in new[] { "Sword", "Axe", "Shield" })
				database.items.Add(new InvBaseItem { id = database.items.Count, name = name, slot = name == "Shield" ? InvBaseItem.Slot.Shield : InvBaseItem.Slot.Weapon, attachment = Kit.Prefab(name + "Model") });

			GameObject character = Kit.Obj("Character");
			InvEquipment equipment = character.AddComponent<InvEquipment>();
			character.AddComponent<EquipItems>().itemIDs = new[] { 0 };
			AttachmentPoint(character, "RightHand", InvBaseItem.Slot.Weapon, 2f);
			AttachmentPoint(character, "LeftHand", InvBaseItem.Slot.Shield, -2f);

			GameObject panel = Kit.UiRoot();
			Kit.Button(panel, "EquipRandomItem", "Equip random item", new Vector3(0f, 150f, 0f)).AddComponent<EquipRandomItem>().equipment = equipment;
			UIEquipmentSlot weapon = Slot<UIEquipmentSlot>(panel, "WeaponSlot", "Weapon", 50f);
			weapon.equipment = equipment;
			weapon.slot = InvBaseItem.Slot.Weapon;
			UIItemStorage storage = Kit.Obj("Storage", panel).AddComponent<UIItemStorage>();
			storage.maxItemCount = 2;
			storage.items[0] = new InvGameItem(1, database.items[1]);
			for (int i = 0; i < storage.maxItemCount; i++)
			{
				UIStorageSlot place = Slot<UIStorageSlot>(panel, "StorageSlot" + i, "Storage " + i, -50f - 100f * i);
				place.storage = storage;
				place.slot = i;
			}
		}

		static void AttachmentPoint(GameObject character, string name, InvBaseItem.Slot slot, float x)
		{
			GameObject point = Kit.Obj(name, character);
			point.transform.localPosition = new Vector3(x, 0f, 0f);
			point.AddComponent<InvAttachmentPoint>().slot = slot;
		}

		// A caption and a button whose label shows the slot's item.
		static T Slot<T>(GameObject panel, string name, string caption, float y) where T : UIItemSlot
		{
			Kit.Label(panel, name + "Caption", caption + ":").transform.localPosition = new Vector3(-200f, y, 0f);
			GameObject button = Kit.Button(panel, name, "", new Vector3(0f, y, 0f));
			T slot = button.AddComponent<T>();
			slot.label = button.transform.Find("Label").GetComponent<UILabel>();
			return slot;
		}
	}
}
