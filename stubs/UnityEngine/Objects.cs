// Stand-in for the engine's scene objects: objects, game objects, components, scripts and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		internal Device device = Device.Current;
		string mName = string.Empty;

		public virtual string name { get { return mName; } set { mName = value; } }

		// A destroyed object compares equal to null, as the engine's objects do
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		// Takes effect at the end of the frame
		public static void Destroy(Object obj)
		{
			if (obj != null) (obj.device ?? Device.Current).destroyQueue.Add(obj);
		}

		public static Object FindObjectOfType(Type type)
		{
			return Device.Current.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject or a Component can be cloned here, and any other Object fails this
			// cast, unlike Unity, which also clones other Objects such as ScriptableObjects.
			GameObject from = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = CloneTree(from, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component) Serialization.Copy(pair.Key, pair.Value, map);
			}
			clone.name = from.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.SetActive(from.activeSelf);
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CloneTree(GameObject from, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(from.name, false);
			go.tag = from.tag;
			map[from] = go;
			map[from.transform] = go.transform;
			foreach (Component c in from.components)
			{
				if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			}
			foreach (Transform t in from.transform.children)
			{
				GameObject child = CloneTree(t.gameObject, map);
				child.transform.parent = go.transform;
				child.active = t.gameObject.activeSelf;
			}
			return go;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool active, live;
		readonly Transform mTransform;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool isActive)
		{
			this.name = name;
			active = live = isActive;
			mTransform = (Transform)Attach(new Transform());
			device.objects.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
			Device.Refresh(this);
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			c.device = device;
			components.Add(c);
			return c;
		}

		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string type) { return AddComponent(Serialization.FindType(type)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Serialization.SceneDefaults(c, 0);
			Attach(c);
			if (live) Device.Activate(c);
			return c;
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (destroyed || !activeInHierarchy) return;
			bool received = false;
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
			{
				received |= Device.Call(mb, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// A tag that is not defined just gives null in this stub, unlike Unity, which throws a
		/// UnityException for a tag missing from the tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Device.Current.objects.FirstOrDefault(g => g.tag == tag && !g.destroyed && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public NetworkView networkView { get { return gameObject.GetComponent<NetworkView>(); } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }

		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = this, routine = routine };
			if (device.Step(co)) device.coroutines.Add(co);
			return co;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int readyFrame;
		internal double readyTime;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Transform : Component
	{
		[SerializeField] Vector3 lp;
		[SerializeField] Quaternion lr = Quaternion.identity;
		[SerializeField] Vector3 ls = Vector3.one;
		Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value.Normalized(); } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 lossyScale { get { return mParent == null ? ls : Vector3.Scale(mParent.lossyScale, ls); } }
		public int childCount { get { return children.Count; } }

		public Vector3 position
		{
			get { return mParent == null ? lp : mParent.TransformPoint(lp); }
			set { lp = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? lr : mParent.rotation * lr; }
			set { lr = (mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value).Normalized(); }
		}

		// The world position, rotation and scale stay as they were
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (mParent != null) mParent.children.Remove(this);
				mParent = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				ls = Vector3.Unscale(s, value == null ? Vector3.one : value.lossyScale);
				Device.Refresh(gameObject);
			}
		}

		internal void Detach()
		{
			if (mParent != null) mParent.children.Remove(this);
			mParent = null;
		}

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
		/// which throws its own UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lp + lr * Vector3.Scale(ls, p);
			return mParent == null ? q : mParent.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (mParent != null) p = mParent.InverseTransformPoint(p);
			return Vector3.Unscale(Quaternion.Inverse(lr) * (p - lp), ls);
		}
	}

	// What loading a scene and cloning do to serialized fields
	static class Serialization
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			if (!types.ContainsKey(name))
			{
				types[name] = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
			}
			return types[name];
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
				}
			}
		}

		static bool IsPlainClass(Type t)
		{
			return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !t.IsGenericType;
		}

		// A null string becomes "", a null array or List an empty one, a null [Serializable] class a new one
		internal static void SceneDefaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				Type t = f.FieldType;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (t == typeof(string)) value = string.Empty;
					else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
					else if (IsPlainClass(t)) value = Activator.CreateInstance(t, true);
					f.SetValue(target, value);
				}
				if (value != null && IsPlainClass(t)) SceneDefaults(value, depth + 1);
			}
		}

		internal static void Copy(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		// References to objects inside the original point to their clones
		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object) return map.ContainsKey(value) ? map[value] : value;
			Type t = value.GetType();
			if (value is Array)
			{
				Array from = (Array)value, to = Array.CreateInstance(t.GetElementType(), from.Length);
				for (int i = 0; i < from.Length; i++) to.SetValue(Remap(from.GetValue(i), map), i);
				return to;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList to = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value) to.Add(Remap(o, map));
				return to;
			}
			if (!IsPlainClass(t)) return value;
			object copy = Activator.CreateInstance(t, true);
			Copy(value, copy, map);
			return copy;
		}
	}
}
