/*
 * Building role groups; NONE marks entries belonging to no role.
 */
namespace Interplanetary
{
    public enum BuildingCategory
    {
        NONE,
        RESOURCE,
        DEFENCE,
        WEAPON,
        INTELLIGENCE
    }
}
