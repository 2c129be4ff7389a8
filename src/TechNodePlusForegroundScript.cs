/*
 * Its Start and Update hooks have empty bodies, so attaching it changes nothing at runtime.
 */
using UnityEngine;

public class TechNodePlusForegroundScript : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
