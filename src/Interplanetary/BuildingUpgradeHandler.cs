/*
 * Manages one building's upgrade slots for one player. The constructor keeps the player's upgrade
 * nodes whose Id appears in the building's upgrades list, then filters those by
 * UpgradeRequirementsMet into the available list. Adding an upgrade checks five player resources,
 * spends material and energy, and stores a node in a slot. Removing an active upgrade charges its
 * removal price, and removing an inactive one refunds its build price. Any failed add or remove
 * leaves its message in m_LastUpgradeFailReason.
 */
using UnityEngine;
using System.Collections.Generic;
using Interplanetary;

/// <summary>
/// Fetches the avalible upgrades from the available list (_building.upgrades) and upgrade list in _plyer
/// On network instance slot claim - yield code
/// </summary>

namespace Interplanetary
{
	public class BuildingUpgradeHandler
	{
		/// <summary>
		/// The number of slots GetFreeUpgradeSlot searches, starting from index 0; it starts equal
		/// to the slot array length.
		/// </summary>
		int m_currentUpgradeSlots;
		BaseBuilding m_building;
		PlayerData m_player;
		UpgradeNode[] m_upgradeSlots;
		List<UpgradeNode> m_allUpgrades;
		List<UpgradeNode> m_possibleUpgrades;
		string m_LastUpgradeFailReason = string.Empty;

		public BuildingUpgradeHandler(BaseBuilding _building, PlayerData _player, UpgradeNode[] _buildingUpgradeSlots)
		{
			List<UpgradeNode> players = _player.GetPlayerDataHandler().GetUpgrades();
			m_allUpgrades = new List<UpgradeNode>();
			m_possibleUpgrades = new List<UpgradeNode>();

			m_building = _building;
			m_player = _player;
			m_upgradeSlots = _buildingUpgradeSlots;
			m_currentUpgradeSlots = m_upgradeSlots.Length;

			// Every match is added, so an id repeated in either list gives repeated entries, and
			// building ids with no player node are dropped.
			for(int i = 0; i < m_building.upgrades.Count; i++)
			{
				for(int j = 0; j < players.Count; j++)
				{
					if(players[j].Id == m_building.upgrades[i])
					{
						m_allUpgrades.Add(players[j]);
					}
				}
			}

			UpdateAvailibleUpgrades();
		}

		public void UpgradesOverNetwork(UpgradeNode[] _networkUpgrades)
		{
			// Indexes m_upgradeSlots by the incoming array, so that array must not be longer than
			// the slot array. A null entry empties the matching slot.
			for(int i = 0; i < _networkUpgrades.Length; i++)
			{
				m_upgradeSlots[i] = _networkUpgrades[i] != null ? _networkUpgrades[i].CopyNode() : null;
			}
		}

		public void YieldUpgrades()
		{
			for(int i = 0; i < m_upgradeSlots.Length; i++)
			{
				if(m_upgradeSlots[i] != null)
				{
					// Only type 0 upgrades are applied here, whether or not they are Active; all
					// other types are skipped.
					if(m_upgradeSlots[i].Upgrade_Type == 0)//normal type upgrade
					{
						m_upgradeSlots[i].ApplyBasicBuildingUpgrade(m_building);
					}
				}
			}
		}

		public void UpdateAvailibleUpgrades()
		{
			// The list is cleared and refilled in place, so the reference GetAvailibleUpgrades
			// hands out shows the result of this call.
			m_possibleUpgrades.Clear();

			for(int i = 0; i < m_allUpgrades.Count; i++)
			{
				if(m_allUpgrades[i].UpgradeRequirementsMet(m_player))
				{
					m_possibleUpgrades.Add(m_allUpgrades[i]);
				}
			}
		}

		public void IncrementCurrentUpgradeSlots()
		{
			if(m_currentUpgradeSlots < m_upgradeSlots.Length)
			{
				m_currentUpgradeSlots++;
			}
			else
			{
				Debug.LogWarning("tried to increase current upgrade slots beyond max limit");
			}
		}

		public List<UpgradeNode> GetAvailibleUpgrades()
		{
			return m_possibleUpgrades;
		}

		public int GetCurrentUpgradeSlotsAmount()
		{
			return m_currentUpgradeSlots;
		}

		public bool AddUpgradeToSlot(UpgradeNode _upgrade)
		{
			int freeUpgradeSlot = GetFreeUpgradeSlot();
			// -1 means every slot within the current slot count is taken.
			if (freeUpgradeSlot > -1)
			{
				return AddUpgradeToSlot(_upgrade, freeUpgradeSlot);
			} 
			else
			{
				m_LastUpgradeFailReason = "No free upgrade slots availible";
				return false;
			}
		}

		public bool AddUpgradeToSlot(UpgradeNode _upgrade, int _upgradeSlot)
		{
			// The slot index is not range-checked, so an out-of-range index throws from the array
			// access. Checks run in the order energy, material, science, intelligence,
			// counter-intelligence, stop at the first shortfall, and spend nothing unless all five
			// pass.
			if (IsUpgradeSlotFree(_upgradeSlot))
			{
				//check building instance upgrade cost
				if (!m_player.CheckPlayerEnergy(_upgrade.Energy_cost_build))
				{
					m_LastUpgradeFailReason = "Not enough energy to build upgrade: " + _upgrade.Name;
					return false;
				}
				if (!m_player.CheckPlayerMaterial(_upgrade.Material_cost_build))
				{
					m_LastUpgradeFailReason = "Not enough material to build upgrade: " + _upgrade.Name;
					return false;
				}
				if (!m_player.CheckPlayerScience(_upgrade.Science_cost_build))
				{
					m_LastUpgradeFailReason = "Not enough science to build upgrade: " + _upgrade.Name;
					return false;
				}
				if (!m_player.CheckPlayerIntel(_upgrade.Intelligence_cost_build))
				{
					m_LastUpgradeFailReason = "Not enough intelligence to build upgrade: " + _upgrade.Name;
					return false;
				}
				if (!m_player.CheckPlayerCounterIntel(_upgrade.Counterintelligence_cost_build))
				{
					m_LastUpgradeFailReason = "Not enough counter-intelligence to build upgrade: " + _upgrade.Name;
					return false;
				}

				//use the cost to build the upgrade
				m_player.UsePlayerMaterial(_upgrade.Material_cost_build);
				// Only material and energy are deducted, even though science, intelligence and
				// counter-intelligence were also checked.
				m_player.UsePlayerEnergy(_upgrade.Energy_cost_build);
				m_building.UpdateUpgradesOverNetwork();
				// The slot receives CopyNode's result rather than the caller's node.
				m_upgradeSlots[_upgradeSlot] = _upgrade.CopyNode();
				Debug.LogError("upgrade: " + _upgrade.Name + " added to slot: " + _upgradeSlot + " and set ACTIVE");

				return true;
			}
			else if(!m_upgradeSlots[_upgradeSlot].Active)//if inactive swap the upgrade
			{
				// An inactive occupant is swapped out: RemoveUpgrade refunds its build cost, then
				// the new upgrade is checked and charged in the same slot.
				return ReplaceUpgrade(_upgrade, _upgradeSlot);
			}
			else
			{
				m_LastUpgradeFailReason = "Upgrade slot is not free";
				return false;
			}
		}

		public int GetFreeUpgradeSlot()
		{
			for(int i = 0; i < m_currentUpgradeSlots; i++)
			{
				if(m_upgradeSlots[i] == null)
				{
					return i;
				}
			}

			return -1;
		}

		public bool IsUpgradeSlotFree(int _slot)
		{
			if(m_upgradeSlots[_slot] == null)
			{
				return true;
			}
			return false;
		}

		public UpgradeNode GetUpgradeInSlot(int _slot)
		{
			return m_upgradeSlots[_slot];
		}

		public bool ReplaceUpgrade(UpgradeNode _upgrade, int _slot)
		{
			// If removal succeeds but the add then fails, the slot stays empty and the removal's
			// charge or refund is not reversed.
			if(!RemoveUpgrade(_slot))
			{
				return false;
			}
			else if(!AddUpgradeToSlot(_upgrade, _slot))
			{
				return false;
			}
			return true;
		}

		public bool RemoveUpgrade(int _upgradeSlot)
		{
			if(m_upgradeSlots[_upgradeSlot] == null)
			{
				m_LastUpgradeFailReason = "There is no upgrade to remove in slot: " + _upgradeSlot;
				return false;
			}

			// Active upgrades cost their removal price, checked in the same five-resource order as
			// adding, with only material and energy spent. An inactive upgrade instead gets its
			// build material and energy back through YieldPlayer; a build cost of 20 material and
			// 10 energy returns exactly 20 and 10.
			if (m_upgradeSlots[_upgradeSlot].Active)
			{
				//check building instance upgrade remove cost
				if (!m_player.CheckPlayerEnergy(m_upgradeSlots[_upgradeSlot].Energy_cost_remove))
				{
					m_LastUpgradeFailReason = "Not enough energy to remove upgrade: " + m_upgradeSlots[_upgradeSlot].Name;
					return false;
				}
				if (!m_player.CheckPlayerMaterial(m_upgradeSlots[_upgradeSlot].Material_cost_remove))
				{
					m_LastUpgradeFailReason = "Not enough material to remove upgrade: " + m_upgradeSlots[_upgradeSlot].Name;
					return false;
				}
				if (!m_player.CheckPlayerScience(m_upgradeSlots[_upgradeSlot].Science_cost_remove))
				{
					m_LastUpgradeFailReason = "Not enough science to remove upgrade: " + m_upgradeSlots[_upgradeSlot].Name;
					return false;
				}
				if (!m_player.CheckPlayerIntel(m_upgradeSlots[_upgradeSlot].Intelligence_cost_remove))
				{
					m_LastUpgradeFailReason = "Not enough intelligence to remove upgrade: " + m_upgradeSlots[_upgradeSlot].Name;
					return false;
				}
				if (!m_player.CheckPlayerCounterIntel(m_upgradeSlots[_upgradeSlot].Counterintelligence_cost_remove))
				{
					m_LastUpgradeFailReason = "Not enough counter-intelligence to remove upgrade: " + m_upgradeSlots[_upgradeSlot].Name;
					return false;
				}

				//use the cost to remove the upgrade
				m_player.UsePlayerMaterial(m_upgradeSlots[_upgradeSlot].Material_cost_remove);
				m_player.UsePlayerEnergy(m_upgradeSlots[_upgradeSlot].Energy_cost_remove);
			} 
			else
			{
				//give back resources used to add the upgrade
				m_player.YieldPlayer(m_upgradeSlots[_upgradeSlot].Material_cost_build, 0, 0, 0, m_upgradeSlots[_upgradeSlot].Energy_cost_build);
			}

			m_upgradeSlots[_upgradeSlot] = null;

			return true;
		}

		/// <summary>
		/// Empty slots are passed over. Stops at the first removal that fails, leaving later slots
		/// untouched.
		/// </summary>
		public bool RemoveAllUpgrades()
		{
			for(int i = 0; i < m_upgradeSlots.Length; i++)
			{
				if(m_upgradeSlots[i] != null && !RemoveUpgrade(i))
				{
					return false;
				}
			}
			return true;
		}

		public string GetUpgradeFailReason()
		{
			// Holds the message from the latest failure. A success does not clear it, so it is
			// only meaningful right after a false return.
			return m_LastUpgradeFailReason;
		}
	}
}
