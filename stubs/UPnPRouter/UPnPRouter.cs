// Stand-in for a UPnP internet gateway router (see README): the device that Mono.Nat's discovery finds
// and that the game's UPnPForwarder asks to forward its port. It answers SSDP searches (M-SEARCH to
// 239.255.255.250:1900) with the address of its device description, serves that description (an
// InternetGatewayDevice with one WANIPConnection service), and takes the service's SOAP actions
// AddPortMapping, DeletePortMapping and GetExternalIPAddress. The mappings live in memory; each one
// added or deleted is logged to standard output.
// Usage: dotnet run --project stubs/UPnPRouter [-- --external-ip ADDRESS]   (default 203.0.113.1)
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace UPnPRouter
{
    /// <summary>A forwarded port: the router sends what arrives at ExternalPort on to Client:InternalPort.</summary>
    class PortMapping
    {
        public string Protocol;
        public int ExternalPort;
        public string Client;
        public int InternalPort;
        /// <summary>
        /// Kept and logged only: nothing here removes a mapping when its lease runs out, unlike a
        /// UPnP gateway, which drops it then.
        /// </summary>
        public int Lease;
        public string Description;
    }

    static class Router
    {
        const string DeviceType = "urn:schemas-upnp-org:device:InternetGatewayDevice:1";
        const string ServiceType = "urn:schemas-upnp-org:service:WANIPConnection:1";
        const string DescriptionPath = "/rootDesc.xml";
        const string ControlPath = "/ctl/IPConn";
        static readonly IPAddress SsdpGroup = IPAddress.Parse("239.255.255.250");

        static readonly string s_uuid = Guid.NewGuid().ToString();
        static readonly Dictionary<string, PortMapping> s_mappings = new Dictionary<string, PortMapping>();
        static string s_externalAddress = "203.0.113.1";
        static int s_httpPort;

        static void Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--external-ip") s_externalAddress = IPAddress.Parse(args[i + 1]).ToString();

            TcpListener http = new TcpListener(IPAddress.Any, 0);
            http.Start();
            s_httpPort = ((IPEndPoint)http.LocalEndpoint).Port;
            new Thread(() => { while (true) { TcpClient c = http.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Serve(c)); } }) { IsBackground = true }.Start();

            // Port 1900 is shared: the searching side binds it too, with the same option.
            Socket ssdp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            ssdp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            ssdp.Bind(new IPEndPoint(IPAddress.Any, 1900));
            int joined = 0;
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (n.OperationalStatus != OperationalStatus.Up || !n.SupportsMulticast) continue;
                foreach (UnicastIPAddressInformation a in n.GetIPProperties().UnicastAddresses)
                {
                    if (a.Address.AddressFamily != AddressFamily.InterNetwork) continue;
                    try { ssdp.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(SsdpGroup, a.Address)); joined++; }
                    catch (SocketException e) { Console.WriteLine("SSDP: could not join the group on " + a.Address + ": " + e.Message); }
                }
            }
            if (joined == 0)
            {
                Console.WriteLine("SSDP: no multicast interface is up; searches cannot reach this router.");
                return;
            }
            Console.WriteLine("UPnP router listening: SSDP on " + SsdpGroup + ":1900, description on HTTP port " + s_httpPort + ", external address " + s_externalAddress);

            byte[] buffer = new byte[4096];
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length = ssdp.ReceiveFrom(buffer, ref from);
                Dictionary<string, string> headers;
                string[] request = ParseHead(Encoding.UTF8.GetString(buffer, 0, length), out headers);
                string st;
                if (request[0] != "M-SEARCH" || !headers.TryGetValue("ST", out st)) continue;
                // An ssdp:all search gets one answer, for the gateway device, whereas a UPnP
                // device answers it with one message for each of its devices and services.
                if (st == "ssdp:all") st = DeviceType;
                else if (st != "upnp:rootdevice" && st != DeviceType && st != ServiceType) continue;
                IPEndPoint searcher = (IPEndPoint)from;
                string answer = "HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\n" +
                    "LOCATION: http://" + LocalAddressFacing(searcher.Address) + ":" + s_httpPort + DescriptionPath + "\r\n" +
                    "SERVER: Linux UPnP/1.0 UPnPRouter-stand-in/1.0\r\nST: " + st + "\r\nUSN: uuid:" + s_uuid + "::" + st + "\r\n\r\n";
                ssdp.SendTo(Encoding.UTF8.GetBytes(answer), searcher);
                Console.WriteLine("SSDP: answered a search for " + st + " from " + searcher);
            }
        }

        /// <summary>This machine's address on the way to the searcher: where it can fetch the description.</summary>
        static IPAddress LocalAddressFacing(IPAddress remote)
        {
            using (Socket probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                probe.Connect(remote, 1900);
                return ((IPEndPoint)probe.LocalEndPoint).Address;
            }
        }

        /// <summary>Splits an HTTP-style head into its request line's words and its headers.</summary>
        static string[] ParseHead(string head, out Dictionary<string, string> headers)
        {
            headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string[] lines = head.Split("\r\n");
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0) headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            return lines[0].Split(' ');
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    stream.ReadTimeout = 5000;
                    StringBuilder head = new StringBuilder();
                    while (!head.ToString().EndsWith("\r\n\r\n"))
                    {
                        int b = stream.ReadByte();
                        if (b < 0) return;
                        head.Append((char)b);
                    }
                    Dictionary<string, string> headers;
                    string[] request = ParseHead(head.ToString().TrimEnd(), out headers);
                    string value;
                    if (headers.TryGetValue("Expect", out value) && value.Contains("100-continue"))
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    byte[] body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
                    for (int read = 0; read < body.Length; )
                    {
                        int n = stream.Read(body, read, body.Length - read);
                        if (n <= 0) return;
                        read += n;
                    }

                    string path = request.Length > 1 ? request[1] : "";
                    if (request[0] == "GET" && path == DescriptionPath)
                        Reply(stream, "200 OK", Description());
                    else if (request[0] == "POST" && path == ControlPath && headers.TryGetValue("SOAPACTION", out value))
                        Control(stream, value.Trim('"').Substring(value.Trim('"').IndexOf('#') + 1), Encoding.UTF8.GetString(body));
                    else
                        Reply(stream, "404 Not Found", "");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("HTTP: " + e.Message);
            }
        }

        static string Description()
        {
            // The SCPDURL and eventSubURL named here are not served and requests for them get 404,
            // unlike a UPnP device, which serves its service description and eventing there.
            return "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><specVersion><major>1</major><minor>0</minor></specVersion>" +
                "<device><deviceType>" + DeviceType + "</deviceType><friendlyName>UPnP router stand-in</friendlyName><UDN>uuid:" + s_uuid + "</UDN>" +
                "<deviceList><device><deviceType>urn:schemas-upnp-org:device:WANDevice:1</deviceType>" +
                "<deviceList><device><deviceType>urn:schemas-upnp-org:device:WANConnectionDevice:1</deviceType>" +
                "<serviceList><service><serviceType>" + ServiceType + "</serviceType><serviceId>urn:upnp-org:serviceId:WANIPConn1</serviceId>" +
                "<controlURL>" + ControlPath + "</controlURL><eventSubURL>/evt/IPConn</eventSubURL><SCPDURL>/WANIPCn.xml</SCPDURL></service></serviceList>" +
                "</device></deviceList></device></deviceList></device></root>";
        }

        /// <summary>One SOAP action of the WANIPConnection service.</summary>
        static void Control(NetworkStream stream, string action, string body)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(body);
            Func<string, string> arg = name => { XmlNodeList l = doc.GetElementsByTagName(name); return l.Count > 0 ? l[0].InnerText.Trim() : ""; };
            int externalPort, internalPort, lease;
            string result = "";
            lock (s_mappings)
            {
                if (action == "GetExternalIPAddress")
                {
                    // The address is the one set at start, not read from any interface, whereas a
                    // gateway reports its own WAN address.
                    result = "<NewExternalIPAddress>" + s_externalAddress + "</NewExternalIPAddress>";
                }
                else if (action == "AddPortMapping" || action == "DeletePortMapping")
                {
                    string protocol = arg("NewProtocol").ToUpperInvariant();
                    if ((protocol != "UDP" && protocol != "TCP") || !int.TryParse(arg("NewExternalPort"), out externalPort))
                    {
                        Fault(stream, 402, "Invalid Args");
                        return;
                    }
                    // NewRemoteHost is never read, so a mapping is keyed by protocol and external
                    // port alone, whereas a WANIPConnection service also keys it by remote host.
                    string key = protocol + " " + externalPort;
                    PortMapping existing;
                    s_mappings.TryGetValue(key, out existing);
                    if (action == "DeletePortMapping")
                    {
                        if (existing == null)
                        {
                            Fault(stream, 714, "NoSuchEntryInArray");
                            return;
                        }
                        s_mappings.Remove(key);
                        Console.WriteLine("DeletePortMapping " + key + " (was to " + existing.Client + ":" + existing.InternalPort + ")");
                    }
                    else
                    {
                        if (!int.TryParse(arg("NewInternalPort"), out internalPort) || !int.TryParse(arg("NewLeaseDuration"), out lease) || arg("NewInternalClient") == "")
                        {
                            Fault(stream, 402, "Invalid Args");
                            return;
                        }
                        // The same external port may be re-mapped only by the client that holds it.
                        if (existing != null && existing.Client != arg("NewInternalClient"))
                        {
                            Fault(stream, 718, "ConflictInMappingEntry");
                            return;
                        }
                        PortMapping m = new PortMapping { Protocol = protocol, ExternalPort = externalPort, Client = arg("NewInternalClient"), InternalPort = internalPort, Lease = lease, Description = arg("NewPortMappingDescription") };
                        s_mappings[key] = m;
                        Console.WriteLine("AddPortMapping " + key + " -> " + m.Client + ":" + m.InternalPort + " lease " + m.Lease + "s \"" + m.Description + "\"");
                    }
                }
                else
                {
                    // Any other action of the service, such as GetSpecificPortMappingEntry or
                    // GetGenericPortMappingEntry, gets 401 Invalid Action here, whereas a gateway
                    // carries it out.
                    Fault(stream, 401, "Invalid Action");
                    return;
                }
            }
            Reply(stream, "200 OK", Envelope("<u:" + action + "Response xmlns:u=\"" + ServiceType + "\">" + result + "</u:" + action + "Response>"));
        }

        static string Envelope(string content)
        {
            return "<?xml version=\"1.0\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" s:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><s:Body>" + content + "</s:Body></s:Envelope>";
        }

        static void Fault(NetworkStream stream, int code, string description)
        {
            Console.WriteLine("SOAP error " + code + " " + description);
            Reply(stream, "500 Internal Server Error", Envelope("<s:Fault><faultcode>s:Client</faultcode><faultstring>UPnPError</faultstring><detail>" +
                "<UPnPError xmlns=\"urn:schemas-upnp-org:control-1-0\"><errorCode>" + code + "</errorCode><errorDescription>" + description + "</errorDescription></UPnPError></detail></s:Fault>"));
        }

        static void Reply(NetworkStream stream, string status, string body)
        {
            byte[] content = Encoding.UTF8.GetBytes(body);
            Write(stream, "HTTP/1.1 " + status + "\r\nContent-Type: text/xml; charset=\"utf-8\"\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(content, 0, content.Length);
        }

        static void Write(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
