/*
 * Treats a socket as disconnected when a 1 µs read poll succeeds with no bytes available, or when
 * polling throws.
 */
using System.Net.Sockets;

namespace RMPD8
{
	public static class SocketExtensions
	{
		public static bool IsConnected(this Socket socket)
		{
			try
			{
				return !(socket.Poll(1, SelectMode.SelectRead) && socket.Available == 0);
			}
			catch (SocketException) { return false; }
		}
	}
}
