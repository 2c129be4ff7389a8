/*
 * Calls UPnPForwarder.CloseAllPorts when the Unity application quits.
 */
using UnityEngine;
using Interplanetary;

public class UPnPPortCloser : MonoBehaviour
{
    void Awake()
    {
    }

    public void OnApplicationQuit()
    {
        UPnPForwarder.CloseAllPorts();
    }
}
