using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	// The engine's objects are process-wide: tests that run the game in this process share one collection.
	[CollectionDefinition("Engine", DisableParallelization = true)]
	public class EngineCollection { }

	public class InventoryTests
	{
		// NGUI's example inventory scripts through the host's InventoryExample scene: EquipItems equips the
		// sword at the start and its model hangs at the right hand; the weapon slot and the first storage
		// place swap sword and axe, and the model follows; the random item (the shield, with the engine's
		// fixed seed) hangs at the left hand.
		[Fact]
		public void TheExampleEquipsSwapsAndAttachesItems()
		{
			string output = HostRun.Run("screen\npoint RightHand\npoint SwordModel*\nclick WeaponSlot\nclick StorageSlot0\nclick WeaponSlot\n" +
				"screen\npoint AxeModel*\npoint SwordModel*\nclick EquipRandomItem\npoint LeftHand\npoint ShieldModel*\n", scene: "InventoryExample");
			string At(string name) { return Regex.Match(output, "pointer on " + Regex.Escape(name) + ": (.*)").Groups[1].Value; }

			Assert.Contains("label: Weapon:\nlabel: Sword\nlabel: Storage 0:\nlabel: Axe\n", output);
			Assert.Contains("label: Weapon:\nlabel: Axe\nlabel: Storage 0:\nlabel: Sword\n", output);
			Assert.NotEqual("", At("RightHand"));
			Assert.Equal(At("RightHand"), At("SwordModel(Clone)"));
			Assert.Equal(At("RightHand"), At("AxeModel(Clone)"));
			Assert.Contains("no active object: SwordModel*", output);
			Assert.NotEqual(At("RightHand"), At("LeftHand"));
			Assert.Equal(At("LeftHand"), At("ShieldModel(Clone)"));
		}
	}
}
