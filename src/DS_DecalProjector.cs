/*
 * Empty subclass of the decal system's projector component that adds no behavior of its own.
 */
using UnityEngine;
using Edelweiss.DecalSystem;
public class DS_DecalProjector : DecalProjectorComponent
{
}
