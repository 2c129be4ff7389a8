/// <summary>
/// Kinds of decal a building can show: Upgrade or Ruins.
/// </summary>
public enum BuildingDecalType
{
    Upgrade,
    Ruins
}
