// Stand-in for the RMP units, devices this machine lacks: one process for any number of units, each
// given as ADDRESS=NAME on a loopback address. It answers discovery requests on UDP port 54330 at
// RMPD8_DISCOVERY_ADDRESS, serves each unit's control port (TCP 49280, "get"/"set" lines ending in
// LF) from that unit's stored values, and takes front-panel changes on standard input as
// "ADDRESS set PATH CH 0 VALUE". It prints every line it receives and sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RmpUnit
{
	class Unit
	{
		public string Address;
		public string Name;
		readonly Dictionary<string, string> values = new Dictionary<string, string>();
		readonly List<StreamWriter> clients = new List<StreamWriter>();

		public void Serve()
		{
			var listener = new TcpListener(IPAddress.Parse(Address), 49280);
			listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			listener.Start();
			Console.WriteLine(Address + " " + Name + " listening on port 49280");
			new Thread(() =>
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => Talk(client)).Start();
				}
			}).Start();
		}

		void Talk(TcpClient client)
		{
			string peer = client.Client.RemoteEndPoint.ToString();
			Console.WriteLine(Address + " client " + peer + " connected");
			var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\n", AutoFlush = true };
			lock (this)
				clients.Add(writer);
			try
			{
				var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
				for (string line; (line = reader.ReadLine()) != null;)
				{
					Console.WriteLine(Address + " < " + line);
					Handle(line, writer);
				}
			}
			catch (IOException)
			{
			}
			lock (this)
				clients.Remove(writer);
			client.Close();
			Console.WriteLine(Address + " client " + peer + " left");
		}

		// A line from a client (sender) or from the front panel (sender null).
		public void Handle(string line, StreamWriter sender)
		{
			string[] words = line.Split(new[] { ' ' }, 5);
			if (words.Length < 4)
				return;
			string key = words[1] + " " + words[2];
			lock (this)
			{
				if (words[0] == "get")
				{
					if (!values.TryGetValue(key, out string value))
						value = words[1].EndsWith("ChnName") && int.TryParse(words[2], out int channel) ? "Ch" + (channel + 1) : "0";
					Send(sender, "OK get " + words[1] + " " + words[2] + " " + words[3] + " " + value);
				}
				else if (words[0] == "set" && words.Length == 5)
				{
					values[key] = words[4];
					if (sender != null)
						Send(sender, "OK " + line);
					foreach (StreamWriter other in clients.Where(c => c != sender).ToList())
						Send(other, "NOTIFY " + line);
				}
			}
		}

		void Send(StreamWriter client, string line)
		{
			Console.WriteLine(Address + " > " + line);
			try
			{
				client?.WriteLine(line);
			}
			catch (IOException)
			{
			}
		}
	}

	static class Program
	{
		static void Main(string[] args)
		{
			List<Unit> units = args.Select(a => a.Split(new[] { '=' }, 2))
				.Select(a => new Unit { Address = a[0], Name = a.Length > 1 ? a[1] : "" }).ToList();
			foreach (Unit unit in units)
				unit.Serve();

			string address = Environment.GetEnvironmentVariable("RMPD8_DISCOVERY_ADDRESS") ?? "239.192.0.64";
			var discovery = new UdpClient();
			discovery.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			discovery.Client.Bind(new IPEndPoint(IPAddress.Parse(address), 54330));
			Console.WriteLine("discovery on " + address + ":54330");
			new Thread(() => Discover(discovery, units)) { IsBackground = true }.Start();

			// The front panel: a change made on the unit itself.
			for (string line; (line = Console.ReadLine()) != null;)
			{
				string[] words = line.Split(new[] { ' ' }, 2);
				Unit unit = units.FirstOrDefault(u => u.Address == words[0]);
				if (unit != null && words.Length == 2)
				{
					Console.WriteLine(unit.Address + " front panel " + words[1]);
					unit.Handle(words[1], null);
				}
				else
					Console.WriteLine("No unit at " + words[0]);
			}
			Thread.Sleep(Timeout.Infinite);
		}

		// Answers a request that starts with "YSDP" once for every unit: "YSD", the unit's IPv4
		// address in bytes 8..11, the name's length in byte 57 and the name from byte 58.
		static void Discover(UdpClient discovery, List<Unit> units)
		{
			while (true)
			{
				var from = new IPEndPoint(IPAddress.Any, 0);
				byte[] request = discovery.Receive(ref from);
				if (request.Length < 4 || Encoding.ASCII.GetString(request, 0, 4) != "YSDP")
					continue;
				Console.WriteLine("discovery request from " + from);
				foreach (Unit unit in units)
				{
					byte[] name = Encoding.ASCII.GetBytes(unit.Name);
					byte[] reply = new byte[58 + name.Length];
					Encoding.ASCII.GetBytes("YSD").CopyTo(reply, 0);
					IPAddress.Parse(unit.Address).GetAddressBytes().CopyTo(reply, 8);
					reply[57] = (byte)name.Length;
					name.CopyTo(reply, 58);
					discovery.Send(reply, reply.Length, from);
					Console.WriteLine(unit.Address + " > discovery reply " + unit.Name + " to " + from);
				}
			}
		}
	}
}
