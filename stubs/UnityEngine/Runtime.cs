// Stand-in for the engine's runtime services: time, screen, input, saved settings, resources, logging, web requests, cameras.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Device.clock; } }
		public static float deltaTime { get { return Device.frameTime; } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 480 unless the host assigns them, unlike Unity, where they are read-only
		/// and report the real display.
		/// </summary>
		public static int width = 800, height = 480, sleepTimeout;
		public static bool autorotateToLandscapeLeft, autorotateToPortrait, autorotateToPortraitUpsideDown;
		public static ScreenOrientation orientation;
	}

	public enum KeyCode { None, A, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// Each device's input, set by the host: axes and released keys last one frame
	public static class Input
	{
		public static Vector3 mousePosition { get { return Device.Current.mouse; } set { Device.Current.mouse = value; } }
		public static Touch[] touches { get { return Device.Current.touches; } set { Device.Current.touches = value; } }
		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// An axis name that was never set gives 0 here, unlike Unity, which throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return Device.Current.axes.TryGetValue(axisName, out float v) ? v : 0; }
		public static bool GetKeyUp(KeyCode key) { return Device.Current.keysUp.Contains(key); }
		public static void SetAxis(string axisName, float value) { Device.Current.axes[axisName] = value; }
		public static void SetKeyUp(KeyCode key) { Device.Current.keysUp.Add(key); }
	}

	// Kept per device in a file in its persistentDataPath
	public static class PlayerPrefs
	{
		static Dictionary<string, string> Prefs { get { return Device.Current.prefs; } }

		public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : string.Empty; }
		public static float GetFloat(string key) { return Prefs.ContainsKey(key) ? float.Parse(Prefs[key], CultureInfo.InvariantCulture) : 0; }
		/// <summary>
		/// Every value is stored as a string here, so GetInt on a key set with SetString throws a
		/// FormatException and GetString on an int key returns its digits, unlike Unity, which
		/// keeps types apart and returns the default.
		/// </summary>
		public static int GetInt(string key) { return Prefs.ContainsKey(key) ? int.Parse(Prefs[key]) : 0; }
		/// <summary>
		/// Each set writes the whole file at once, unlike Unity, which writes on quit or on
		/// PlayerPrefs.Save.
		/// </summary>
		public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		static void Save() { File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Prefs)); }

		internal static Dictionary<string, string> Read(Device device)
		{
			string file = Path.Combine(DataRoot(device), "PlayerPrefs.json");
			return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		internal static string DataRoot(Device device) { return Path.Combine(Device.DataRoot, device.name); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	// Finds files under Resources/ beside the program: text as TextAsset, images as Texture2D
	public static class Resources
	{
		static readonly string[] images = { ".png", ".jpg", ".jpeg" };
		static readonly string[] texts = { ".txt", ".json", ".xml", ".csv", ".bytes", ".html" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.Exists(root) ? Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/') == path) : null;
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object found = null;
			// An image gives an empty Texture2D with no pixel data, and other file types give
			// null, unlike Unity, which loads any asset type.
			if (images.Contains(ext)) found = new Texture2D();
			else if (texts.Contains(ext)) found = new TextAsset { text = File.ReadAllText(file) };
			if (found == null || !type.IsInstanceOfType(found)) return null;
			found.name = Path.GetFileNameWithoutExtension(file);
			return found;
		}
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxPlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer here, unlike Unity, which reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability { get { return Device.Current.reach; } set { Device.Current.reach = value; } }

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(PlayerPrefs.DataRoot(Device.Current)).FullName; }
		}

		public static void Quit() { Device.Current.Quit(); }

		// The browser's stand-in
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		public static void LoadLevel(int index) { Device.Current.pendingLevel = index; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Device.Current.name))).ToLowerInvariant(); }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(string.Empty, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }

		static void Write(string kind, object message)
		{
			Console.WriteLine((Device.Current == null ? "-" : Device.Current.name) + ": " + kind + message);
		}
	}

	// Fetches at once: file:// from disk, http:// with HttpClient
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();

		public readonly string text = string.Empty, error;
		public readonly bool isDone = true;

		public WWW(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				text = uri.IsFile ? File.ReadAllText(uri.LocalPath) : client.GetStringAsync(uri).Result;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}
	}

	// Orthographic: orthographicSize is half the screen height in world units
	public class Camera : Behaviour
	{
		public float depth, orthographicSize = 1;
		public bool orthographic = true;

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		/// <summary>
		/// The orthographic flag and the camera's rotation are not used, unlike Unity, which
		/// applies a perspective projection when orthographic is false and rotates by the
		/// transform.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.position + new Vector3(p.x - Screen.width * 0.5f, p.y - Screen.height * 0.5f, p.z) * UnitsPerPixel;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = (p - transform.position) / UnitsPerPixel;
			return new Vector3(d.x + Screen.width * 0.5f, d.y + Screen.height * 0.5f, d.z);
		}
	}

	public class BoxCollider : Behaviour
	{
		public Vector3 size, center;
	}

	// The renderer's stand-in
	public class Animation : Behaviour
	{
		public bool isPlaying;

		/// <summary>
		/// Only sets isPlaying, which then stays true, unlike Unity, where it clears when the clip
		/// ends.
		/// </summary>
		public bool Play() { return isPlaying = true; }
	}

	// The speaker's stand-in
	public class AudioSource : Behaviour
	{
		public bool isPlaying;

		public void Play() { isPlaying = true; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
