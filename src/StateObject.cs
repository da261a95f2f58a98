using System.Net.Sockets;

namespace RMPD8
{
	// Receive state of one unit's connection, handed from ConnectCallback to ReceiveCallback.
	public class StateObject
	{
		public Socket workSocket;
		public int workUnit;
		public byte[] buffer = new byte[1024];
		public NetworkStream strm;
	}
}
