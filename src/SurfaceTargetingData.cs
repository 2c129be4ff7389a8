using UnityEngine;
using Interplanetary;

// Object used to mark a target for weapon fire
public class SurfaceTargetingData
{
    /// <summary>
    /// Create a new Targeting Data.
    /// </summary>
    /// <param name="targetedPlanetId">The target planets id</param>
    /// <param name="relativeTargetedPosition">The targeted position on the surface of the planet relative to its transform</param>
    /// <param name="targetForward">Planet forward vector to calculate rotation when time travelling</param>
    public SurfaceTargetingData(Interplanetary.Identifier targetedPlanetId, Vector3 relativeTargetedPosition, Vector3 targetForward)
    {
        TargetedPlanetID = targetedPlanetId;
        TargetedPositionRelativeToTargetObject = relativeTargetedPosition;
        // Stored normalized so the angle measured later against the live forward depends only on
        // direction, not on the length passed in.
        OriginalForward = Vector3.Normalize(targetForward);
    }

    /// <summary>
    /// The targeted Planets networkID
    /// </summary>
    public Interplanetary.Identifier TargetedPlanetID { get; private set; }

    /// <summary>
    /// Position on the surface of the planet relative to its transform position.
    /// </summary>
    public Vector3 TargetedPositionRelativeToTargetObject { get; private set; }

    /// <summary>
    /// The forward vector of the planet, after deserialization of the bullet, position adjustments are needed
    /// </summary>
    public Vector3 OriginalForward { get; private set; }

    /// <summary>
    /// Re-applies the rotation the planet made about its Y axis since targeting, so a shot lands on
    /// the same surface spot after the planet has spun.
    /// </summary>
    public Vector3 GetTargetPositionAdjustedForRotation(GameObject targetedObject)
    {
        // we only need to care about horizontal planet rotation
        Vector3 planetSurfaceNormal = new Vector3(0.0f, 1.0f, 0.0f);

        // amound of degrees the planet has rotated since original normal and targetRelative where saved
        float planetRotationAmount = Vector3.Normalize(targetedObject.transform.forward).ContinuousAngle(OriginalForward, planetSurfaceNormal);

        // Transform target vector with rotation
        Vector3 targetPositionAdjusted = TargetedPositionRelativeToTargetObject.RotateY(Mathf.Deg2Rad * planetRotationAmount);

        // The rotated offset is added to the planet's current position, so orbital movement since
        // targeting is also followed.
        return targetedObject.transform.position + targetPositionAdjusted;
    }
}
