/*
 * Names explosion kinds, with DEFAULT as the zero value.
 */
namespace Interplanetary
{
    public enum ExplosionType
    {
        DEFAULT,
        PLANET,
        FORCE_FIELD,
        KINETIC_DEFENCE,
        SPLIT,
        WATER,
        SPACE
    }
}
