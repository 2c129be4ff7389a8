/*
 * Keeps the program-wide UPnP state for Mono.Nat port forwarding. Found devices and the mappings
 * created on them are kept in two static lists, each guarded by its own lock object.
 * InitializePortForwarding must run first, because it creates the lists, the locks and the logger.
 * FindDevices starts discovery, and each device it finds sets the support flag. ForwardPort
 * creates a UDP mapping on every known device, retrying with a permanent lease when that fails,
 * and records each success. CloseAllPorts deletes every recorded mapping on every device and stops
 * discovery. Progress is shown through the NetworkStatus UI object.
 */
namespace Interplanetary
{
    using System.Collections.Generic;
    using Mono.Nat;
    using UnityEngine;

    /// <summary>Static class for forwarding ports with UPnP protocol. A port needs to be forwarded for an external computer to initiate a connection.</summary>
    public static class UPnPForwarder
    {
        /// <summary>
        /// Appended to by the discovery callback and read by the forwarding methods, always under
        /// m_deviceAccess.
        /// </summary>
        private static List<INatDevice> m_UPnPdevices;
        private static List<Mapping> m_mappings;
        /// <summary>
        /// When both locks are held, m_deviceAccess is always taken before m_mappingAccess, in
        /// ForwardPort and in CloseAllPorts through deleteAllMappingsFromDevice.
        /// </summary>
        private static object m_deviceAccess;
        private static object m_mappingAccess;
        private static Log m_logger;
        private static bool m_hasUPnPSupport;

        /// <summary>
        /// Calling this again replaces both lists and the flag, so the devices and mappings known
        /// before are forgotten.
        /// </summary>
        public static void InitializePortForwarding()
        {
            m_deviceAccess = new object();
            m_mappingAccess = new object();
            m_hasUPnPSupport = false;

            lock (m_deviceAccess)
            {
                m_UPnPdevices = new List<INatDevice>();
            }

            lock (m_mappingAccess)
            {
                m_mappings = new List<Mapping>();
            }

            m_logger = new Log("UPnPForwarder");
        }

        public static bool GetUPnPStatus() {
            return m_hasUPnPSupport;
        }

        public static void FindDevices()
        {
            // Removing the handler before adding it keeps repeated calls from subscribing it
            // twice.
            NatUtility.DeviceFound -= UPnPDeviceFound;
            NatUtility.DeviceFound += UPnPDeviceFound;
            NatUtility.StartDiscovery();
        }

        private static void UPnPDeviceFound(object sender, DeviceEventArgs arguments) {

            // Once set, the flag is cleared only by InitializePortForwarding.
            m_hasUPnPSupport = true; // If device is found, assumes UPnP support.
            INatDevice foundDevice = arguments.Device;
            // Taken because forwarding methods may be iterating the list when a device is
            // reported.
            lock (m_deviceAccess)
            {
                m_UPnPdevices.Add(foundDevice);
            }    
        }

        public static void ForwardPort(int publicPort, int privatePort)
        {
            if (m_hasUPnPSupport) {

                GameObject.FindGameObjectWithTag("NetworkStatusLobby").GetComponent<NetworkStatus>().UpdateUPnPStatus ("Usable");
                lock (m_deviceAccess) {
                    lock (m_mappingAccess) {
                        foreach (INatDevice device in m_UPnPdevices) {
                            // The arguments are protocol, private port, public port, lease
                            // duration of 600 seconds and an empty description; one mapping is
                            // tried per device.
                            Mapping mapping = new Mapping (Protocol.Udp, privatePort, publicPort, 600, "");
                            try {
                                device.CreatePortMap (mapping);
                                // Only mappings that were created are recorded, and only recorded
                                // mappings are removed by CloseAllPorts.
                                m_mappings.Add (mapping);
                                GameObject.FindGameObjectWithTag ("NetworkStatusLobby").GetComponent<NetworkStatus> ().UpdateUPnPStatus ("Succesfully forwarded public port " + publicPort + " to private port " + privatePort + ".");
                            } catch (MappingException ex) {
                                GameObject.FindGameObjectWithTag ("NetworkStatusLobby").GetComponent<NetworkStatus> ().UpdateUPnPStatus ("Mapping Exception.");
                                m_logger.BufferInfo ("Something went wrong when attempting to forward public port " + publicPort + " to private port " + privatePort + ".", ex);
                                m_logger.BufferInfo ("Trying to forward public port " + publicPort + " to private port " + privatePort + " again, this time with a permanent lease with no expire timer.");

                                // A lease duration of 0 asks the device for a mapping with no
                                // expiry.
                                Mapping mapping2 = new Mapping (Protocol.Udp, privatePort, publicPort, 0, "");
                                try {
                                    device.CreatePortMap (mapping2);
                                    m_mappings.Add (mapping2);
                                    GameObject.FindGameObjectWithTag ("NetworkStatusLobby").GetComponent<NetworkStatus> ().UpdateUPnPStatus ("Succesfully forwarded public port " + publicPort + " to private port " + privatePort + ".");
                                } catch (MappingException ex2) {
                                    GameObject.FindGameObjectWithTag ("NetworkStatusLobby").GetComponent<NetworkStatus> ().UpdateUPnPStatus ("Mapping Exception.");
                                    m_logger.BufferWarning ("Creating a permanent lease from public port " + publicPort + " to private port " + privatePort + " did not work either.", ex2);
                                }
                            }
                        }
                    }
                }
            } else // no upnp support for port forwarding found
            {
                // Without a found device no mapping is attempted and the user is told UPnP is
                // unavailable.
                GameObject.FindGameObjectWithTag ("NetworkStatusLobby").GetComponent<NetworkStatus> ().UpdateUPnPStatus ("Not supported or enabled by your router/modem. Try enabling UPnP from your device and try again.");
            }
        }

        /// <summary>
        /// Deletes the UDP mapping for this port pair on each known device; a failure on one device
        /// is logged and does not stop the others.
        /// </summary>
        public static void ClosePort(int publicPort, int privatePort)
        {
            lock (m_deviceAccess)
            {
                Mapping mapping = new Mapping(Protocol.Udp, privatePort, publicPort);
                foreach (INatDevice device in m_UPnPdevices)
                {
                    try
                    {
                        device.DeletePortMap(mapping);
                    }
                    catch (MappingException ex)
                    {
                        m_logger.LogWarning("Something went wrong when attempting to close public port " + publicPort + " from being forwarded to private port " + privatePort + ".", ex);
                    }
                }
            }
        }

        public static void CloseAllPorts()
        {
            // Without UPnP support only discovery is stopped.
            if (m_hasUPnPSupport)
            {
                lock (m_deviceAccess)
                {
                    foreach (INatDevice device in m_UPnPdevices)
                    {
                        deleteAllMappingsFromDevice(device);
                    }
                }
            }

            NatUtility.StopDiscovery();
        }

        private static void UPnPDeviceLost(object sender, DeviceEventArgs arguments)
        {
            INatDevice lostDevice = arguments.Device;
            deleteAllMappingsFromDevice(lostDevice);
            lock (m_deviceAccess)
            {
                m_UPnPdevices.Remove(lostDevice);
            }
        }

        /// <summary>
        /// Tries every recorded mapping on the given device, whichever device created it, and logs
        /// failures instead of throwing.
        /// </summary>
        private static void deleteAllMappingsFromDevice(INatDevice device)
        {
            lock (m_mappingAccess)
            {
                foreach (Mapping mapping in m_mappings)
                {
                    try
                    {
                        device.DeletePortMap(mapping);
                    }
                    catch (MappingException ex)
                    {
                        m_logger.BufferWarning("Something went wrong when attempting to close public port " + mapping.PublicPort + " from being forwarded to private port " + mapping.PrivatePort + ".", ex);
                    }
                }
            }
        }
    }
}
