// Stand-in for Unity's engine (UnityEngine and UnityEngine.UI), not the engine itself: only the
// members that the scripts in src/ call, doing the engine's part for them. Engine is the host's side,
// which Unity's player does: the scenes in the build, the loaded scene and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public static T Instantiate<T>(T original) where T : Object
		{
			var copies = new Dictionary<Object, Object>();
			var copy = ((GameObject)(Object)original).Copy(copies);
			// The copy's references to the original's parts point at the copy's parts.
			foreach (var component in copies.Values.OfType<Component>())
				foreach (var field in component.GetType().GetFields())
					if (field.GetValue(component) is Object part && copies.TryGetValue(part, out var own)) field.SetValue(component, own);
			Engine.roots.Add(copy);
			Engine.Call(new[] { copy }, "Awake");
			return (T)(Object)copy;
		}

		/// <summary>
		/// Unparenting takes the object out of its parent or out of the scene's roots, and so out of
		/// the frame, with its children.
		/// </summary>
		public static void Destroy(Object obj)
		{
			((GameObject)obj).transform.parent = null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject()
		{
			AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		internal GameObject Copy(Dictionary<Object, Object> copies)
		{
			var copy = new GameObject { activeSelf = activeSelf };
			copies[this] = copy;
			copies[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			foreach (var component in components.Skip(1)) copy.components.Add((Component)(copies[component] = component.CopyTo(copy)));
			foreach (var child in transform.children) child.gameObject.Copy(copies).transform.parent = copy.transform;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.components.OfType<T>().FirstOrDefault();
		}

		internal Component CopyTo(GameObject owner)
		{
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition { get; set; }

		public Vector3 position
		{
			get { return (parent?.position ?? default(Vector3)) + localPosition; }
			set { localPosition = value - (parent?.position ?? default(Vector3)); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				Engine.roots.Remove(gameObject);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 left { get { return new Vector3(-1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return a + b * -1; }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, F12 }

	public static class Input
	{
		internal static KeyCode[] keys = new KeyCode[0];

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}

	public enum EventType { keyDown }

	public class Event
	{
		public static Event current { get; internal set; }
		public EventType type;
		public KeyCode keyCode;
	}

	public static class Application
	{
		public static int loadedLevel { get; private set; }

		public static void LoadLevel(int index)
		{
			Engine.roots.Clear();
			loadedLevel = index;
			Engine.roots.AddRange(Engine.scenes[index]());
			Engine.Call(Engine.roots, "Awake");
		}
	}

	public class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}

	public static class Engine
	{
		/// <summary>
		/// Each scene builds its root objects with their fields set, as loading it would; Awake runs
		/// in their order.
		/// </summary>
		public static Func<GameObject[]>[] scenes;
		internal static readonly List<GameObject> roots = new List<GameObject>();

		/// <summary>
		/// Update on every live behaviour, then OnGUI once for each key pressed in the frame.
		/// </summary>
		public static void Frame(float deltaTime, params KeyCode[] keys)
		{
			Time.deltaTime = deltaTime;
			Input.keys = keys;
			Call(roots, "Update");
			foreach (var key in keys)
			{
				Event.current = new Event { type = EventType.keyDown, keyCode = key };
				Call(roots, "OnGUI");
			}
		}

		/// <summary>
		/// The components of type T on the active objects of the loaded scene.
		/// </summary>
		public static IEnumerable<T> Live<T>(IEnumerable<GameObject> objects = null)
		{
			return (objects ?? roots).Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>().Concat(Live<T>(o.transform.children.Select(child => child.gameObject))));
		}

		internal static void Call(IEnumerable<GameObject> objects, string method)
		{
			// A behaviour destroyed earlier in the same pass is skipped.
			foreach (var behaviour in Live<MonoBehaviour>(objects).ToList())
				if (InScene(behaviour.transform)) behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
		}

		private static bool InScene(Transform transform)
		{
			return transform.parent == null ? roots.Contains(transform.gameObject) : InScene(transform.parent);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; }
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn { get; set; }
	}
}
