// Stand-in for the Unity engine's player loop, Time, Input, Debug and SceneManager: written here from
// what the game's scripts call and what the example needs to play Unity's part. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>
	/// The stand-in's own frame loop: Awake when an object is first active in the scene, Start before
	/// its first Update, Update on enabled behaviours, then coroutines, then what was destroyed.
	/// </summary>
	public static class Engine {
		/// <summary>Real seconds in one frame.</summary>
		public const float frameTime = 1 / 30f;
		public static int frameCount;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		internal static bool loading, inFrame;
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Forgets every object, kept ones and prefabs too, and starts time again.</summary>
		public static void Reset () {
			foreach (GameObject go in objects.ToList()) {
				DestroyTree(go);
			}
			destroyQueue.Clear();
			SceneManager.pending = -1;
			Input.EndFrame();
			frameCount = 0;
			Time.time = 0;
			Time.timeScale = 1;
			AudioSource.played.Clear();
		}

		/// <summary>Active objects in the scene, prefabs left out.</summary>
		public static IEnumerable<GameObject> SceneObjects () {
			return objects.Where(go => !go.isAsset && go.activeInHierarchy).ToList();
		}

		public static void Frame () {
			inFrame = true;
			frameCount++;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour b in behaviours) {
				if (b.enabled && !b.started && !b.destroyed && b.gameObject.activeInHierarchy) {
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) {
					Send(b, "Update");
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				foreach (var c in b.coroutines.ToList()) {
					if (c.frame < frameCount && !b.destroyed && b.gameObject.activeInHierarchy && !Step(c.routine)) {
						b.coroutines.Remove(c);
					}
				}
			}
			DestroyDue();
			if (SceneManager.pending >= 0) {
				SceneManager.Load();
				DestroyDue();
			}
			Input.EndFrame();
			inFrame = false;
		}

		static List<MonoBehaviour> Behaviours () {
			return SceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
		}

		static void DestroyDue () {
			foreach (var due in destroyQueue.Where(d => d.time <= Time.time).ToList()) {
				destroyQueue.Remove(due);
				DestroyNow(due.obj);
			}
		}

		static void DestroyNow (Object obj) {
			if (obj.destroyed) {
				return;
			}
			if (obj is GameObject go) {
				go.transform.SetParent(null, true);
				DestroyTree(go);
			} else if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		internal static void DestroyTree (GameObject go) {
			foreach (Transform child in go.transform.children.ToList()) {
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go.components) {
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		/// <summary>Awake on the behaviours of this hierarchy that are active in the scene and have had none.</summary>
		internal static void Awaken (GameObject go) {
			if (loading || go.isAsset || !go.activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) {
				if (!b.awoken && !b.destroyed) {
					b.awoken = true;
					Send(b, "Awake");
				}
			}
			foreach (Transform child in go.transform.children.ToList()) {
				Awaken(child.gameObject);
			}
		}

		/// <summary>Calls the script's own message, public or not; an exception is logged and the frame goes on.</summary>
		static void Send (MonoBehaviour b, string message) {
			Type type = b.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method)) {
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				messages[(type, message)] = method;
			}
			try {
				method?.Invoke(b, null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		internal static bool Step (IEnumerator routine) {
			try {
				return routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				return false;
			}
		}
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public enum KeyCode { None, R }

	/// <summary>Fed by the example for the next frame; "Fire1" is the left mouse button.</summary>
	public static class Input {
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool buttonDown, buttonUp;
		static float mouseX;

		public static bool GetKeyDown (KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown (int button) { return button == 0 && buttonDown; }
		public static bool GetButtonDown (string name) { return name == "Fire1" && buttonDown; }
		public static bool GetButtonUp (string name) { return name == "Fire1" && buttonUp; }
		public static float GetAxis (string name) { return name == "Mouse X" ? mouseX : 0; }

		public static void PressKey (KeyCode key) { keysDown.Add(key); }
		public static void PressButton () { buttonDown = true; }
		public static void ReleaseButton () { buttonUp = true; }
		public static void MoveMouse (float x) { mouseX = x; }

		internal static void EndFrame () {
			keysDown.Clear();
			buttonDown = buttonUp = false;
			mouseX = 0;
		}
	}

	/// <summary>Goes to standard error, the player's log.</summary>
	public static class Debug {
		public static void Log (object message) { Console.Error.WriteLine(message); }
		public static void LogError (object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogError (object message, Object context) { LogError(message + " (" + context?.name + ")"); }
		public static void LogException (Exception e) { Console.Error.WriteLine(e); }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		/// <summary>The stand-in's own build settings: what builds each scene, by build index.</summary>
		public static List<Action> buildSettings = new List<Action>();
		internal static int pending = -1;
		static int active;

		public static Scene GetActiveScene () { return new Scene { buildIndex = active }; }

		/// <summary>At the end of the frame (at once outside one): every scene object not kept by DontDestroyOnLoad goes, and the scene is built again.</summary>
		public static void LoadScene (int sceneBuildIndex) {
			pending = sceneBuildIndex;
			if (!Engine.inFrame) {
				Load();
			}
		}

		internal static void Load () {
			active = pending;
			pending = -1;
			foreach (GameObject go in Engine.objects.ToList()) {
				if (!go.destroyed && go.transform.parent == null && !go.asset && !go.kept) {
					Engine.DestroyTree(go);
				}
			}
			Engine.loading = true;
			try {
				buildSettings[active]();
			} finally {
				Engine.loading = false;
			}
			foreach (GameObject go in Engine.objects.ToList()) {
				if (go.transform.parent == null) {
					Engine.Awaken(go);
				}
			}
		}
	}
}
