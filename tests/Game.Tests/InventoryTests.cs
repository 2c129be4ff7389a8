using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The engine's objects are process-wide: tests that run the game in this process share one collection.
	[CollectionDefinition("Engine", DisableParallelization = true)]
	public class EngineCollection { }

	[Collection("Engine")]
	public class InventoryTests
	{
		[Fact]
		public void EquipItemsEquipsAtStartAndAnEquipmentSlotSwapsTheHeldItem()
		{
			InvEquipment equipment = null;
			UIEquipmentSlot weaponSlot = null;
			PlayerLoop.RegisterScene("InventoryTest", () =>
			{
				InvDatabase database = new GameObject("Database").AddComponent<InvDatabase>();
				database.items.Add(new InvBaseItem { id = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon });
				database.items.Add(new InvBaseItem { id = 2, name = "Axe", slot = InvBaseItem.Slot.Weapon });
				database.items.Add(new InvBaseItem { id = 3, name = "Helmet", slot = InvBaseItem.Slot.Head });
				GameObject character = new GameObject("Character");
				character.AddComponent<EquipItems>().itemIDs = new[] { 1, 3 };
				equipment = character.AddComponent<InvEquipment>();
				weaponSlot = new GameObject("WeaponSlot").AddComponent<UIEquipmentSlot>();
				weaponSlot.equipment = equipment;
				weaponSlot.slot = InvBaseItem.Slot.Weapon;
			});
			PlayerLoop.LoadLevelNow("InventoryTest");
			PlayerLoop.RunFrames(2);

			Assert.Equal("Sword", equipment.GetItem(InvBaseItem.Slot.Weapon).name);
			Assert.Equal("Helmet", equipment.GetItem(InvBaseItem.Slot.Head).name);
			Assert.Null(equipment.GetComponent<EquipItems>());

			weaponSlot.SendMessage("OnClick");
			Assert.Equal("Sword", UIItemSlot.draggedItem.name);
			Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
			weaponSlot.SendMessage("OnClick");
			Assert.Equal("Sword", equipment.GetItem(InvBaseItem.Slot.Weapon).name);
			Assert.Null(UIItemSlot.draggedItem);
		}
	}
}
