// Stand-in for the Unity engine's objects (Object, GameObject, Component, Behaviour, MonoBehaviour):
// written here from what the game's scripts call. A destroyed object equals null, Destroy takes
// effect at the end of the frame, Instantiate copies a whole hierarchy. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		/// <summary>A component's name is its object's.</summary>
		public string name {
			get { return this is Component c ? c.gameObject.objectName : objectName; }
			set {
				if (this is Component c) {
					c.gameObject.objectName = value;
				} else {
					objectName = value;
				}
			}
		}

		public static bool operator == (Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }
		public override bool Equals (object o) { return o is Object other ? this == other : o == null && this == null; }
		public override int GetHashCode () { return base.GetHashCode(); }

		public static void Destroy (Object obj) { Destroy(obj, 0); }

		/// <summary>Destroyed at the end of the frame in which t seconds have passed.</summary>
		public static void Destroy (Object obj, float t) {
			if (obj != null) {
				Engine.destroyQueue.Add((obj, Time.time + t));
			}
		}

		/// <summary>The object itself, or the one a component is on.</summary>
		static GameObject ObjectOf (Object o) { return o as GameObject ?? ((Component)o).gameObject; }

		public static void DontDestroyOnLoad (Object target) {
			ObjectOf(target).transform.root.gameObject.kept = true;
		}

		/// <summary>A component of T on an active scene object; prefabs aren't found.</summary>
		public static T FindObjectOfType<T> () where T : Object {
			foreach (GameObject go in Engine.SceneObjects()) {
				T found = go.GetComponent<T>();
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		public static T Instantiate<T> (T original) where T : Object { return Instantiate(original, null, false); }

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original, null, false);
			Transform t = ObjectOf(copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Copies the whole hierarchy with its components and their fields; references into the
		/// original point at the copy. The copy keeps the original's active state.
		/// </summary>
		public static T Instantiate<T> (T original, Transform parent, bool worldPositionStays) where T : Object {
			GameObject source = ObjectOf(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = source.Copy(map);
			foreach (Object made in map.Values) {
				for (Type type = made.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType) {
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = field.GetValue(made);
						if (value is Object o && map.TryGetValue(o, out Object mapped)) {
							field.SetValue(made, mapped);
						} else if (value is IList list && field.FieldType.IsGenericType) {
							IList copied = (IList)Activator.CreateInstance(field.FieldType);
							foreach (object item in list) {
								copied.Add(item is Object io && map.TryGetValue(io, out Object mappedItem) ? mappedItem : item);
							}
							field.SetValue(made, copied);
						}
					}
				}
			}
			copy.transform.SetParent(parent, worldPositionStays);
			Engine.Awaken(copy);
			return (T)map[original];
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool asset, kept;
		bool active = true;
		public string tag = "Untagged";

		public GameObject (string name) {
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>Prefabs are assets: they run nothing, aren't found, and outlive a scene load.</summary>
		public bool isAsset { get { return transform.root.gameObject.asset; } }

		/// <summary>The stand-in's own: makes this hierarchy a prefab.</summary>
		public GameObject AsPrefab () {
			asset = true;
			return this;
		}

		public void SetActive (bool value) {
			active = value;
			Engine.Awaken(this);
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			Engine.Awaken(this);
			return component;
		}

		public T GetComponent<T> () {
			foreach (Component c in components) {
				if (c is T found) {
					return found;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T> () {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>Components of T on this object and its children, active ones only.</summary>
		public T[] GetComponentsInChildren<T> () {
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T> (List<T> found) {
			if (!activeInHierarchy) {
				return;
			}
			foreach (Component c in components) {
				if (c is T t) {
					found.Add(t);
				}
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Collect(found);
			}
		}

		internal GameObject Copy (Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(name) { tag = tag, active = active };
			map[this] = copy;
			Transform from = transform, to = copy.transform;
			map[from] = to;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			for (int i = 1; i < components.Count; i++) {
				Component c = components[i].CopyFor(copy);
				copy.components.Add(c);
				map[components[i]] = c;
			}
			foreach (Transform child in from.children) {
				child.gameObject.Copy(map).transform.SetParent(to, false);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T> () { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T> () { return gameObject.GetComponentsInChildren<T>(); }

		internal virtual Component CopyFor (GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}

		/// <summary>A box around this object: size scaled by its lossy scale.</summary>
		internal Bounds BoxAround (Vector3 size) {
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<(IEnumerator routine, int frame)> coroutines = new List<(IEnumerator, int)>();

		/// <summary>Runs to the first yield at once; `yield return null` resumes a frame later.</summary>
		public void StartCoroutine (IEnumerator routine) {
			if (Engine.Step(routine)) {
				coroutines.Add((routine, Engine.frameCount));
			}
		}

		internal override Component CopyFor (GameObject owner) {
			MonoBehaviour c = (MonoBehaviour)base.CopyFor(owner);
			c.awoken = c.started = false;
			c.coroutines = new List<(IEnumerator, int)>();
			return c;
		}
	}
}
