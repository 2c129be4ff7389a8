/*
 * Extension methods that rotate a Vector3 about one world axis by an angle in radians, as
 * Mathf.Sin and Mathf.Cos take, and that measure the angle to a reference direction as 0 to 360
 * degrees. ContinuousAngle uses the private AngleDir to decide which side of the reference a
 * vector lies on.
 */
using UnityEngine;

namespace Interplanetary
{
    static class VectorExtensions
    {
        /// <summary>
        /// Vector3 is a struct, so the parameter is a copy; the caller's vector is unchanged and
        /// the rotated one is returned.
        /// </summary>
        public static Vector3 RotateX(this Vector3 vector, float angle)
        {
            float sin = Mathf.Sin(angle);
            float cos = Mathf.Cos(angle);

            // The old components are saved first because y is overwritten before z is computed.
            float ty = vector.y;
            float tz = vector.z;
            vector.y = (cos * ty) - (sin * tz);
            vector.z = (cos * tz) + (sin * ty);
            return vector;
        }

        public static Vector3 RotateY(this Vector3 vector, float angle)
        {
            float sin = Mathf.Sin(angle);
            float cos = Mathf.Cos(angle);

            float tx = vector.x;
            float tz = vector.z;
            // Example: (1,0,0) rotated by pi/2 gives x 0 and z -1.
            vector.x = (cos * tx) + (sin * tz);
            vector.z = (cos * tz) - (sin * tx);
            return vector;
        }

        public static Vector3 RotateZ(this Vector3 vector, float angle)
        {
            float sin = Mathf.Sin(angle);
            float cos = Mathf.Cos(angle);

            float tx = vector.x;
            float ty = vector.y;
            // Example: (1,0,0) rotated by pi/2 gives about (0,1,0).
            vector.x = (cos * tx) - (sin * ty);
            vector.y = (cos * ty) + (sin * tx);
            return vector;
        }

        /// <summary>
        /// Returns the sign of the cross product of forward and target dotted with up: 1, -1, or 0
        /// when the directions are parallel or their cross product is perpendicular to up.
        /// </summary>
        private static float AngleDir(Vector3 forward, Vector3 targetDirection, Vector3 up)
        {
            Vector3 perp = Vector3.Cross(forward, targetDirection);
            float dir = Vector3.Dot(perp, up);

            float returnValue = 0.0f;
            if (dir > 0.0f)
            {
                returnValue = 1.0f;
            }
            else if (dir < 0f)
            {
                returnValue = -1.0f;
            }
            else
            {
                returnValue = 0.0f;
            }

            return returnValue;
        }

        public static float ContinuousAngle(this Vector3 vector, Vector3 reference, Vector3 up)
        {
            // Vector3.Angle gives an unsigned angle from 0 to 180 degrees.
            float angle = Vector3.Angle(vector, reference);
            // On the negative side the angle is mirrored, so 90 becomes 270; the result is in
            // degrees, unlike the radians taken by the Rotate methods.
            if (AngleDir(reference, vector, up) < 0)
                angle = 360 - angle;

            return angle;
        }
    }
}
