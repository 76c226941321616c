// stand-in for the Unity engine: the members the game's scripts call and a plain frame loop.
// No physics, rotation or rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		//lets a script ask "if (!target)"
		public static implicit operator bool(Object exists) {
			return (object)exists != null;
		}
	}

	public class GameObject : Object {
		public string tag;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name);
		}

		//delivers a message such as OnTriggerEnter to the object's scripts
		public void SendMessage(string methodName, object value) {
			foreach (Component component in components) {
				Engine.call(component, methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
		//runs the routine up to its first yield now, the rest as its waits pass
		public void StartCoroutine(IEnumerator routine) {
			Engine.resume(routine);
		}
	}

	public class Transform : Component {
		public Vector3 position;

		//without rotation a direction stays as given
		public Vector3 TransformDirection(Vector3 direction) {
			return direction;
		}
	}

	public class Camera : Component {
		public float[] layerCullDistances = new float[32];
	}

	public class Collider : Component {
	}

	public class CharacterController : Collider {
		//no collisions: the motion is simply added
		public void Move(Vector3 motion) {
			transform.position = transform.position + motion;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public void Set(float x, float y, float z) {
			this = new Vector3(x, y, z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = Math.Max(0f, Math.Min(1f, t));
			return new Vector3(a.x + (b.x - a.x)*t, a.y + (b.y - a.y)*t, a.z + (b.z - a.z)*t);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public static class Time {
		public static int frameCount { get; internal set; }

		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return frameCount*deltaTime; } }
	}

	public enum KeyCode { A }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) {
			return Engine.pressed == key;
		}
	}

	public static class Debug {
		public static void LogError(object message) {
			Console.Error.WriteLine(message);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	//the engine's own part: the scene, its frames and the host's key presses
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static KeyCode? pressed;
		private static HashSet<Component> started = new HashSet<Component>();
		//each waiting coroutine with the frame it resumes on
		private static Dictionary<IEnumerator, int> waiting = new Dictionary<IEnumerator, int>();

		public static void newScene() {
			objects.Clear();
			started.Clear();
			waiting.Clear();
			pressed = null;
			Time.frameCount = 0;
		}

		//the key is down for the next frame only
		public static void pressKey(KeyCode key) {
			pressed = key;
		}

		public static void frame() {
			List<Component> components = objects.SelectMany(o => o.components).ToList();
			foreach (Component component in components) {
				if (started.Add(component)) {
					call(component, "Start");
				}
			}
			foreach (string message in new string[] { "FixedUpdate", "Update" }) {
				foreach (Component component in components) {
					call(component, message);
				}
			}
			foreach (IEnumerator routine in waiting.Where(w => w.Value <= Time.frameCount).Select(w => w.Key).ToList()) {
				waiting.Remove(routine);
				resume(routine);
			}
			pressed = null;
			Time.frameCount++;
		}

		internal static void resume(IEnumerator routine) {
			if (routine.MoveNext()) {
				waiting[routine] = Time.frameCount + (int)Math.Round(((WaitForSeconds)routine.Current).seconds/Time.deltaTime);
			}
		}

		//calls a script's method by name, private too; what it throws is printed, and play goes on
		internal static void call(Component component, string name, params object[] args) {
			MethodInfo method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) {
				return;
			}
			try {
				method.Invoke(component, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(component.GetType().Name + "." + name + ": " + e.InnerException.Message);
			}
		}
	}
}
