// Stand-in for the engine's legacy networking and master server: sessions between the devices of this process, nothing contacted.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, All }

	public enum NetworkDisconnection { LostConnection, Disconnected }

	public enum NetworkConnectionError { NoError, ConnectionFailed, InvalidPassword }

	public struct NetworkPlayer
	{
		internal int index;

		internal NetworkPlayer(int index) { this.index = index; }

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender;
	}

	public class HostData
	{
		public string gameType, gameName, comment;
		public int connectedPlayers;
		internal Device device;
	}

	// One server device and the client devices joined to it
	class Session
	{
		internal Device server;
		internal string password;
		internal int nextPlayer = 1;
		internal readonly List<Device> members = new List<Device>();
	}

	public class NetworkView : Behaviour
	{
		internal int viewID = Device.Current.nextViewID++;

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Session s = device.session;
			if (s == null) Send(name, null, args);
			else if (mode == RPCMode.Server) Send(name, new[] { s.server }, args);
			else Send(name, s.members.Where(d => mode == RPCMode.All || d != device).ToArray(), args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Session s = device.session;
			Send(name, s == null ? null : s.members.Where(d => d.player == target.index).ToArray(), args);
		}

		// Queued to each target device and run on its next frame on the NetworkView with the same viewID
		void Send(string name, Device[] targets, object[] args)
		{
			if (targets == null)
			{
				Debug.LogError("Can't send RPC function since no connection was started");
				return;
			}
			NetworkMessageInfo info = new NetworkMessageInfo { sender = new NetworkPlayer(device.player) };
			int id = viewID;
			foreach (Device d in targets)
			{
				d.inbox.Add(() => Deliver(d, id, name, args, info));
			}
		}

		static void Deliver(Device d, int id, string name, object[] args, NetworkMessageInfo info)
		{
			NetworkView view = d.objects.Where(g => g.live).SelectMany(g => g.components).OfType<NetworkView>().FirstOrDefault(v => v.viewID == id);
			if (view == null) return;
			foreach (MonoBehaviour mb in view.gameObject.components.OfType<MonoBehaviour>().ToArray())
			{
				foreach (MethodInfo m in Device.Methods(mb.GetType(), name).Where(x => x.IsDefined(typeof(RPC))))
				{
					ParameterInfo[] ps = m.GetParameters();
					bool withInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo);
					Device.Invoke(mb, m, withInfo ? args.Append(info).ToArray() : args);
				}
			}
		}
	}

	public static class Network
	{
		public static string natFacilitatorIP;
		public static int natFacilitatorPort;

		static Device D { get { return Device.Current; } }

		public static string incomingPassword { get { return D.incomingPassword; } set { D.incomingPassword = value; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(D.player); } }
		public static bool isServer { get { return D.session != null && D.session.server == D; } }
		public static bool isClient { get { return D.session != null && D.session.server != D; } }

		/// <summary>
		/// Always false in this stub, unlike Unity, which checks the machine's own network
		/// addresses.
		/// </summary>
		public static bool HavePublicAddress() { return false; }

		/// <summary>
		/// The connection count, port and NAT flag are ignored and NoError is always returned,
		/// unlike Unity, which can fail to start a server, for example on a port already in use.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			D.session = new Session { server = D, password = D.incomingPassword };
			D.session.members.Add(D);
			D.player = 0;
			D.Post("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(HostData host, string password)
		{
			Device d = D;
			Session s = host.device == null ? null : host.device.session;
			if (d.reach == NetworkReachability.NotReachable || s == null || s.server != host.device) d.Post("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			else if (password != s.password) d.Post("OnFailedToConnect", NetworkConnectionError.InvalidPassword);
			else
			{
				d.session = s;
				d.player = s.nextPlayer++;
				s.members.Add(d);
				d.Post("OnConnectedToServer");
				s.server.Post("OnPlayerConnected", new NetworkPlayer(d.player));
			}
			return NetworkConnectionError.NoError;
		}

		// The leaving device hears of it at once, the others on their next frame
		public static void Disconnect()
		{
			Device d = D;
			Session s = d.session;
			if (s == null) return;
			d.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
			s.members.Remove(d);
			d.session = null;
			if (s.server == d)
			{
				MasterServer.Forget(d);
				foreach (Device m in s.members)
				{
					m.session = null;
					m.Post("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
				}
			}
			else s.server.Post("OnPlayerDisconnected", new NetworkPlayer(d.player));
		}

		// Nothing is buffered or network-instantiated here, so there is nothing to remove
		public static void RemoveRPCs(NetworkPlayer playerToRemove) { }
		public static void DestroyPlayerObjects(NetworkPlayer playerToDestroy) { }
	}

	// One host list shared by every device; ipAddress and port are only stored
	public static class MasterServer
	{
		public static string ipAddress;
		public static int port;
		static readonly List<HostData> hosts = new List<HostData>();

		static bool Reachable()
		{
			if (Application.internetReachability != NetworkReachability.NotReachable) return true;
			Device.Current.Post("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed);
			return false;
		}

		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			if (!Reachable() || !Network.isServer) return;
			Forget(Device.Current);
			hosts.Add(new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, device = Device.Current });
		}

		public static void UnregisterHost() { Forget(Device.Current); }

		internal static void Forget(Device d) { hosts.RemoveAll(h => h.device == d); }

		public static void RequestHostList(string gameTypeName)
		{
			Device d = Device.Current;
			if (!Reachable()) return;
			d.inbox.Add(() => d.hostList = hosts.Where(h => h.gameType == gameTypeName).Select(h => new HostData { gameType = h.gameType, gameName = h.gameName, comment = h.comment, connectedPlayers = h.device.session.members.Count, device = h.device }).ToArray());
		}

		public static HostData[] PollHostList() { return Device.Current.hostList; }
		public static void ClearHostList() { Device.Current.hostList = new HostData[0]; }
	}
}
