/*
 * Finds units by sending one discovery datagram to a multicast group from every suitable Ethernet
 * interface, then collects replies until a one-second receive times out. Each valid reply adds an
 * address and name pair to cboRemoteIP, which BuildUI hides and which serves as a list.
 * Afterwards, the pairs are copied into the eight unit slots and their buttons. Any open
 * connections are closed first, and the whole exchange blocks the calling thread.
 */
using System;
using AppKit;
using Foundation;
using System.Net;
using System.Net.Sockets;

using System.Text;
using System.Net.NetworkInformation;

namespace RMPD8
{
	public partial class ViewController : NSViewController
	{

        /// <summary>
        /// Index of the unit shown on screen and targeted by every command; it is static, so it is
        /// shared by all ViewController instances and read by socket callbacks.
        /// </summary>
        private static int UnitId = 0;

        partial void btnDiscover_Clicked(NSObject sender)
        {
            AddText("Discover");


            {
                int nn = 0;
                int pp = 0;

                UdpClient clientlistener;
                IPEndPoint multicastEP;
                IPEndPoint responseEp;
                Socket sock1;
                byte[] packet = new byte[100];

                string response;

                // Connections are closed and slots reset to "---" before the search, because the
                // slots are reassigned from the new replies.
                CloseAllTCPConnections();
                cboRemoteIP.RemoveAll();
                // The list holds alternating address and name entries; this placeholder pair marks
                // that nothing has been found yet.
                cboRemoteIP.Add(new NSString("0.0.0.0"));
                cboRemoteIP.Add(new NSString("NothingYet"));
                for (int i = 0; i < 8; i++)
                {
                    bUnitID[i].Title = "---";
                    UnitIP[i] = "---";
                    bUnitID[i].Layer.BackgroundColor = NSColor.Gray.CGColor;
                    bUnitID[i].ToolTip = "---";
                }
                bUnitID[0].Layer.BackgroundColor = col_NewYellow;
                UnitId = 0;



                packet[nn++] = Convert.ToByte('Y');    // Y
                packet[nn++] = Convert.ToByte('S');     // S
                packet[nn++] = Convert.ToByte('D');     // D
                packet[nn++] = Convert.ToByte('P');     // P
                packet[nn++] = 0;
                // pp remembers the position of the length byte, which is patched at the end with
                // the number of bytes written after it, nn - pp - 1.
                pp = nn;
                packet[nn++] = 0;                 // PKTLEN
                packet[nn++] = 0;                 // PKTLEN
                packet[nn++] = 4;
                // txtMyIP must hold an IPv4 address, as GetMyIP writes it; only its four bytes are
                // copied, and the rest of the 16-byte field stays zero.
                byte[] IPAdd = IPAddress.Parse(txtMyIP.StringValue).GetAddressBytes();
                packet[nn++] = IPAdd[0];                 // IP Add
                packet[nn++] = IPAdd[1];                 // IP Add
                packet[nn++] = IPAdd[2];                 // IP Add
                packet[nn++] = IPAdd[3];                 // IP Add
                for (int i = 4; i < 16; i++)
                {
                    packet[nn++] = 0; // 16 bytes for IP Address
                }
                // txtMacID must hold at least 12 hex digits without separators, as FetchMacId
                // writes them; each pair of digits becomes one byte.
                string MyMac = txtMacID.StringValue;
                packet[nn++] = Convert.ToByte(MyMac.Substring(0, 2),16);
                packet[nn++] = Convert.ToByte(MyMac.Substring(2, 2), 16);
                packet[nn++] = Convert.ToByte(MyMac.Substring(4, 2), 16);
                packet[nn++] = Convert.ToByte(MyMac.Substring(6, 2), 16);
                packet[nn++] = Convert.ToByte(MyMac.Substring(8, 2), 16);
                packet[nn++] = Convert.ToByte(MyMac.Substring(10, 2), 16);

                packet[nn++] = 8;  // Card Code
                packet[nn++] = Convert.ToByte('_');
                packet[nn++] = Convert.ToByte('y');
                packet[nn++] = Convert.ToByte('p');
                packet[nn++] = Convert.ToByte('a');
                packet[nn++] = Convert.ToByte('-');
                packet[nn++] = Convert.ToByte('s');
                packet[nn++] = Convert.ToByte('c');
                packet[nn++] = Convert.ToByte('p');
                packet[nn++] = 0;
                packet[nn++] = 18;
                packet[nn++] = 4;
                packet[nn++] = Convert.ToByte('N');
                packet[nn++] = Convert.ToByte('E');
                packet[nn++] = Convert.ToByte('V');
                packet[nn++] = Convert.ToByte('E');
                packet[nn++] = 7;
                packet[nn++] = Convert.ToByte('C');     // C
                packet[nn++] = Convert.ToByte('o');     // o
                packet[nn++] = Convert.ToByte('n');     // n
                packet[nn++] = Convert.ToByte('t');     // t
                packet[nn++] = Convert.ToByte('r');     // r
                packet[nn++] = Convert.ToByte('o');     // o
                packet[nn++] = Convert.ToByte('l');     // l
                packet[nn++] = 4;
                packet[nn++] = Convert.ToByte('Y');     // Y
                packet[nn++] = Convert.ToByte('0');     // 0
                packet[nn++] = Convert.ToByte('0');     // 0
                packet[nn++] = Convert.ToByte('0');     // 0
                packet[pp] = (byte)(nn - pp - 1);
                // This trailing zero is not sent, because Send transmits only the first nn bytes.
                packet[nn] = 0;

                clientlistener = new UdpClient(54330);

                // If the RMPD8_DISCOVERY_ADDRESS environment variable is set, it replaces the
                // default multicast group, and its value must parse as an IP address.
                IPAddress multicastaddress = IPAddress.Parse(Environment.GetEnvironmentVariable("RMPD8_DISCOVERY_ADDRESS") ?? "239.192.0.64");

                clientlistener.EnableBroadcast = true;
                multicastEP = new IPEndPoint(multicastaddress, 54330);
                // Receive waits at most 1000 ms and throws on timeout, which is how the reply loop
                // below ends.
                clientlistener.Client.ReceiveTimeout = 1000;
                responseEp = new IPEndPoint(IPAddress.Any, 0);



                AddText("Sending Existence Request");
                sock1 = clientlistener.Client;
                sock1.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    IPInterfaceProperties ippro = nic.GetIPProperties();
                    // The datagram goes out once per interface that is up, supports multicast,
                    // lists anycast addresses, is Ethernet and has IPv4 properties. Before each
                    // send, MulticastInterface is set to that interface's index in network byte
                    // order.
                    if (ippro.AnycastAddresses.Count > 0 && nic.SupportsMulticast &&
                        OperationalStatus.Up == nic.OperationalStatus)
                    {
                        IPv4InterfaceProperties ip4 = nic.GetIPProperties().GetIPv4Properties();
                        if (ip4 != null && nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                            && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        {

                            sock1.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.HostToNetworkOrder(ip4.Index));

                            {
                                try
                                {
                                    clientlistener.Send(packet, nn, multicastEP);
                                }
                                catch
                                {
                                    AddText("Error Sending Discovery to Adapter " + nic.Name);
                                }
                            }
                        }
                    }
                }


                try
                {
                    byte[] data = clientlistener.Receive(ref responseEp);
                    response = Encoding.ASCII.GetString(data);


                    AddText("Response Received.");
                    // A valid reply has more than 57 bytes and starts with the same three bytes as
                    // the request. Bytes 8..11 hold the unit's IPv4 address, and byte 57 gives the
                    // length of an optional name starting at byte 58.
                    if (data.Length > 57 && data[0] == (byte)'Y' && data[1] == (byte)'S' && data[2] == (byte)'D')
                    {
                        cboRemoteIP.RemoveAll();
                        cboRemoteIP.Add(new NSString(data[8].ToString() + "." + data[9].ToString() + "." + data[10].ToString() + "." + data[11].ToString()));

                        if (data[57] != 0) // this is the length for the Card Name, which is optional in the reply
                        {
                            string name = "";
                            // The name stops at its declared length or at the end of the datagram,
                            // whichever comes first. Example: with byte 57 = 5 and 61 bytes
                            // received, only bytes 58..60 are copied.
                            for (int i = 0; i < data[57] && 58 + i < response.Length; i++)
                            {
                                name += response[58 + i];
                            }
                            cboRemoteIP.Add(new NSString(name));
                        }
                        else
                        {
                            cboRemoteIP.Add(new NSString("No Name"));

						}
                        cboRemoteIP.SelectItem(0);
                        // The screen is reset once the first unit is found; InitControls also sets
                        // UnitId back to 0.
                        InitControls();

                    }

                    // Collects further replies until Receive throws on timeout; the catch below is
                    // the normal exit from this loop.
                    while (true)
                    {
                        data = clientlistener.Receive(ref responseEp);
                        response = Encoding.ASCII.GetString(data);
                        AddText("Response Received from UDP: " + response);

                        if (data.Length > 57 && data[0] == (byte)'Y')
                        {
                            if (data[1] == (byte)'S')
                            {
                                if (data[2] == (byte)'D')
                                {
                                    string name = "No Name";
                                    UnitId = 0;
                                    if (data[57] != 0) // this is the length for the Card Name, which is optional in the reply
                                    {
                                        name = "";
                                        for (int i = 0; i < data[57] && 58 + i < response.Length; i++)
                                        {
                                            name += response[58 + i];
                                        }
                                    }
                                    bool isNew = true;

                                    NSString address = (NSString)(data[8].ToString() + "." + data[9].ToString() + "." + data[10].ToString() + "." + data[11].ToString());

                                    // An address already anywhere in the list, names included, is
                                    // skipped, so a unit that answers twice appears once.
                                    for (int i = 0; i < cboRemoteIP.Count; i++)
                                    {
                                        if ((string)address == cboRemoteIP.Values[i].ToString())
                                        {
                                            isNew = false;
                                        }
                                    }

                                    if (isNew)
                                    {
                                        {
                                            // Placeholders left by a first datagram that was no
                                            // valid reply are replaced here, as a valid one would.
                                            if (cboRemoteIP.Values[0].ToString() == "0.0.0.0")
                                            {
                                                cboRemoteIP.RemoveAll();
                                                InitControls();
                                            }
                                            cboRemoteIP.Add(address);
                                            cboRemoteIP.Add(new NSString(name));

                                        }
                                    }
                                }
                            }
                        }
                    }
                   
                }
                catch
                {
                    // The timeout is reported only when no unit was found, which the placeholder
                    // still being first shows.
                    if (cboRemoteIP.Values[0].ToString() == "0.0.0.0")
                    {
                        AddText("Response TimeOut");
                    }
                }



                clientlistener.Close();
                // Pairs become unit slots in arrival order, at most eight. Example: the list [A,
                // NameA, B, NameB] gives UnitIP[0] = A titled NameA and UnitIP[1] = B titled
                // NameB.
                int nbrobjects = (int)cboRemoteIP.Count / 2;
                if (cboRemoteIP.Values[0].ToString() != "0.0.0.0")
                {
                    for (int i = 0; i < nbrobjects && i < 8; i++)
                    {
                        UnitIP[i] = cboRemoteIP.Values[i + i].ToString();
                        bUnitID[i].Title = cboRemoteIP.Values[i + i + 1].ToString();
                        bUnitID[i].ToolTip = "Full Name = " + bUnitID[i].Title + Environment.NewLine + "IP Address = " + UnitIP[i];
                    }
                }

            }
        }


    }
}
