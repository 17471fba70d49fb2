// Stand-in for the engine's player loop: each Device is one copy of the app on one phone or PC.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Device
	{
		/// <summary>
		/// Every frame here moves the clock by a fixed 0.02 seconds. In Unity the frame time varies
		/// from frame to frame.
		/// </summary>
		public const float frameTime = 0.02f;
		public static string DataRoot = Path.Combine(Path.GetTempPath(), "devices");
		public static Device Current { get; private set; }

		static readonly List<Device> running = new List<Device>();
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		internal static double clock;

		internal readonly string name;
		readonly Action<int> loadLevel;
		internal readonly List<GameObject> objects = new List<GameObject>();
		internal readonly List<Object> destroyQueue = new List<Object>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal List<Action> inbox = new List<Action>();
		internal int frame, nextViewID = 1, pendingLevel = -1;
		internal readonly Dictionary<string, string> prefs;

		// Input set by the host, network state and internet access
		internal Vector3 mouse;
		internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal Touch[] touches = new Touch[0];
		internal NetworkReachability reach = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal Session session;
		internal int player;
		internal string incomingPassword = string.Empty;
		internal HostData[] hostList = new HostData[0];

		public Device(string name, Action<int> loadLevel)
		{
			this.name = name;
			this.loadLevel = loadLevel;
			running.Add(this);
			prefs = PlayerPrefs.Read(this);
			Do(() => loadLevel(0));
		}

		public void Do(Action action)
		{
			Device previous = Current;
			Current = this;
			try
			{
				action();
			}
			finally
			{
				Current = previous;
			}
		}

		public void Send(string path, string message, object value = null)
		{
			Do(() => Find(path).SendMessage(message, value));
		}

		// ROOT/CHILD/... by names, #N for the N-th child
		public GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			GameObject root = objects.FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
			Transform t = root == null ? null : root.transform;
			for (int i = 1; t != null && i < parts.Length; i++)
			{
				t = parts[i].StartsWith("#") ? t.GetChild(int.Parse(parts[i].Substring(1))) : t.Find(parts[i]);
			}
			return t == null ? null : t.gameObject;
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / frameTime); n > 0; n--)
			{
				clock += frameTime;
				foreach (Device d in running.ToArray())
				{
					if (running.Contains(d)) d.Do(d.Frame);
				}
			}
		}

		void Frame()
		{
			frame++;
			List<Action> messages = inbox;
			inbox = new List<Action>();
			foreach (Action m in messages) m();
			MonoBehaviour[] scripts = Scripts();
			foreach (MonoBehaviour mb in scripts)
			{
				if (!mb.started && IsLive(mb))
				{
					mb.started = true;
					Call(mb, "Start", null);
				}
			}
			foreach (MonoBehaviour mb in scripts) if (mb.started && IsLive(mb)) Call(mb, "Update", null);
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
				else if (frame >= co.readyFrame && clock >= co.readyTime - 1e-4 && !Step(co)) coroutines.Remove(co);
			}
			foreach (MonoBehaviour mb in Scripts()) if (mb.started && IsLive(mb)) Call(mb, "LateUpdate", null);
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				Kill(o);
			}
			if (pendingLevel >= 0) Load();
			axes.Clear();
			keysUp.Clear();
		}

		void Load()
		{
			pendingLevel = -1;
			Unload();
			nextViewID = 1;
			// Whatever level is pending, this stub rebuilds level 0. Unity's level loading loads
			// the scene that was asked for.
			loadLevel(0);
		}

		void Unload()
		{
			foreach (GameObject go in objects.ToArray()) Kill(go);
		}

		internal void Quit()
		{
			if (!running.Contains(this)) return;
			foreach (MonoBehaviour mb in Scripts()) Call(mb, "OnApplicationQuit", null);
			Do(() => Network.Disconnect());
			MasterServer.Forget(this);
			running.Remove(this);
			Unload();
		}

		MonoBehaviour[] Scripts()
		{
			return objects.Where(g => g.live).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
		}

		static bool IsLive(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.gameObject.live;
		}

		// Network messages go to every script of the device
		internal void Post(string message, object value = null)
		{
			inbox.Add(() => Broadcast(message, value));
		}

		internal void Broadcast(string message, object value = null)
		{
			foreach (MonoBehaviour mb in Scripts()) Call(mb, message, value);
		}

		void Kill(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
				// A destroyed script gets OnDisable here, if it was active, but never OnDestroy.
				// Unity calls OnDestroy on scripts that were awake.
				foreach (Component c in go.components)
				{
					if (go.live) Deactivate(c);
					c.destroyed = true;
				}
				go.transform.Detach();
				objects.Remove(go);
				go.destroyed = true;
				return;
			}
			Component comp = (Component)o;
			if (comp.gameObject.live) Deactivate(comp);
			comp.gameObject.components.Remove(comp);
			comp.destroyed = true;
		}

		// Awake and OnEnable when a script becomes active, OnDisable when it stops being active
		internal static void Refresh(GameObject go)
		{
			bool now = go.activeInHierarchy;
			if (now != go.live)
			{
				go.live = now;
				foreach (Component c in go.components.ToArray())
				{
					if (now) Activate(c);
					else Deactivate(c);
				}
			}
			foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb.enabled) Call(mb, "OnEnable", null);
		}

		static void Deactivate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !mb.awoken) return;
			if (mb.enabled) Call(mb, "OnDisable", null);
			mb.device.coroutines.RemoveAll(co => co.owner == mb);
		}

		internal static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (!methods.ContainsKey(key))
			{
				List<MethodInfo> found = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsAbstract && !found.Any(f => f.GetBaseDefinition() == m.GetBaseDefinition())));
				}
				methods[key] = found.ToArray();
			}
			return methods[key];
		}

		// Calls the method that takes the value, or else the one that takes nothing
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo[] all = Methods(mb.GetType(), name);
			MethodInfo m = all.FirstOrDefault(x => x.GetParameters().Length == 1 && value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (m != null) Invoke(mb, m, new object[] { value });
			else
			{
				m = all.FirstOrDefault(x => x.GetParameters().Length == 0);
				if (m != null) Invoke(mb, m, new object[0]);
			}
			return m != null;
		}

		// An exception thrown by game code is logged and the engine goes on
		internal static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			Device previous = Current;
			Current = mb.device;
			try
			{
				IEnumerator routine = m.Invoke(mb, args) as IEnumerator;
				if (routine != null && m.ReturnType == typeof(IEnumerator)) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			finally
			{
				Current = previous;
			}
		}

		// One step of a coroutine: false once it has finished
		internal bool Step(Coroutine co)
		{
			Device previous = Current;
			Current = this;
			try
			{
				if (!co.routine.MoveNext()) return false;
				WaitForSeconds wait = co.routine.Current as WaitForSeconds;
				co.readyFrame = frame + 1;
				co.readyTime = wait == null ? 0 : clock + wait.seconds;
				return true;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
			finally
			{
				Current = previous;
			}
		}
	}
}
