/*
 * Computes Newton's gravitational force between two point masses with a scaled constant of 0.001.
 */
using UnityEngine;

namespace Interplanetary
{
    public class CalculatePhysics
    {
        static private float m_gravConst = 0.001f; //Universal Gravitation parameter

        static public Vector3 countGravitationalForce(Vector3 position1, float mass1, Vector3 position2, float mass2)
        {
            // Points from position2 toward position1, so the result pulls the second body toward
            // the first.
            Vector3 direction = (position1 - position2).normalized;
            
            // Example: masses 10 and 20 at distance 2 give 0.001 * 200 / 4 = 0.05.
            float power = m_gravConst * mass1 * mass2 / (Mathf.Pow((position1 - position2).magnitude, 2));

            return power * direction;
        }
    }

}
