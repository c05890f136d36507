// Stand-in for the Unity engine (UnityEngine with its UI, SceneManagement and Audio parts): only what
// the game calls and what the host needs to drive it. It renders nothing and schedules nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>False for null and for destroyed objects.</summary>
		public static implicit operator bool(Object obj) { return (object)obj != null && !obj.destroyed; }

		/// <summary>Clones a GameObject, or the GameObject of a component, with copies of its components.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.components.Clear();
			foreach (Component component in source.components)
			{
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.SetActive(source.activeSelf);
			return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
		}

		/// <summary>
		/// Unity's Destroy waits until the end of the frame, and given a component it removes only
		/// that component. Here the whole GameObject is disabled, gets OnDestroy and leaves the
		/// live list at once.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject ?? ((Component)obj).gameObject;
			gameObject.SetActive(false);
			gameObject.SendMessage("OnDestroy");
			gameObject.destroyed = true;
			foreach (Component component in gameObject.components)
				component.destroyed = true;
			GameObject.live.Remove(gameObject);
		}
	}

	/// <summary>A new GameObject starts inactive (as a prefab does); SetActive(true) wakes it.</summary>
	public class GameObject : Object
	{
		public static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool active, awoken;

		/// <summary>
		/// In Unity, new GameObject(name) is active at once and each added component gets Awake.
		/// Here components get no message until SetActive(true).
		/// </summary>
		public GameObject(string name)
		{
			this.name = name;
			live.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return GetComponent<Transform>(); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active; } }

		public void SetActive(bool value)
		{
			if (active == value || destroyed) return;
			active = value;
			if (value && !awoken)
			{
				awoken = true;
				SendMessage("Awake");
			}
			SendMessage(value ? "OnEnable" : "OnDisable");
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		/// <summary>
		/// Unity also searches the children. Here there is no hierarchy, so only this object's
		/// components are looked at.
		/// </summary>
		public T GetComponentInChildren<T>() { return GetComponent<T>(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		/// <summary>Calls the method of that name, public or not, on each of its components that has one.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
				component.Call(methodName, value);
		}

		/// <summary>Sends the message to every live, active object: how the engine delivers Start and Update.</summary>
		public static void SendMessageToAll(string methodName, object value = null)
		{
			// Unlike Unity, this ignores Behaviour.enabled, so a disabled component still gets
			// every message.
			foreach (GameObject gameObject in live.ToArray())
				if (gameObject && gameObject.active)
					gameObject.SendMessage(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		internal void Call(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method != null)
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the method at once: the stand-in has no scheduler.</summary>
		public void Invoke(string methodName, float time) { Call(methodName, null); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
	}

	public class RectTransform : Transform { }
	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha;
		public bool interactable;
		public bool blocksRaycasts;
	}

	public class Renderer : Component
	{
		public Bounds bounds;
	}

	public class TextAsset : Object
	{
		public readonly string text;
		public TextAsset(string text) { this.text = text; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		public override string ToString() { return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }
		public override string ToString() { return "Center: " + center + ", Size: " + size; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public struct LayerMask { public int value; }

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>From min to max, max excluded.</summary>
		public static int Range(int min, int max) { return random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	/// <summary>The host moves the clock.</summary>
	public static class Time
	{
		public static float time;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message, Object context = null) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static void Quit()
		{
			Console.WriteLine("Application quit");
			Environment.Exit(0);
		}
	}

	public static class Screen { public static bool lockCursor; }
	public static class Cursor { public static bool visible = true; }

	public static class Input
	{
		/// <summary>No mouse here.</summary>
		public static bool GetMouseButtonDown(int button) { return false; }
	}

	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public string name; }

	public static class SceneManager
	{
		static Scene active;
		/// <summary>Raised once the scene is active: the host builds the scene here.</summary>
		public static event Action<Scene> sceneLoaded;

		public static Scene GetActiveScene() { return active; }

		/// <summary>
		/// Unity finishes LoadScene in a later frame. Here every live object is destroyed and
		/// sceneLoaded is raised before the call returns.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			foreach (GameObject gameObject in GameObject.live.ToArray())
				Object.Destroy(gameObject);
			active = new Scene { name = sceneName };
			if (sceneLoaded != null) sceneLoaded(active);
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour { }
	public class Button : Behaviour { public bool interactable = true; }
	public class Toggle : Behaviour { public bool isOn; }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		/// <summary>
		/// Unity's FindSnapshot gives null for a name the mixer lacks, but this one makes a
		/// snapshot for any name.
		/// </summary>
		public AudioMixerSnapshot FindSnapshot(string snapshotName) { return new AudioMixerSnapshot { name = snapshotName }; }
	}

	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach) { Console.WriteLine("Music: " + name + " in " + timeToReach + " s"); }
	}
}
