/*
 * Empty subclass of the skinned decal projector component with no added behavior.
 */
using Edelweiss.DecalSystem;
using UnityEngine;
public class DS_SkinnedDecalProjector : SkinnedDecalProjectorComponent
{
}
