/*
 * Callback signature reporting damage to a building, with owner and building ids.
 */
using Interplanetary;

public delegate void BuildingDamageHandler(Identifier ownerNetworkId, Identifier buildingNetworkId, int damageAmount);
