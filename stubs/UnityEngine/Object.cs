// Stand-in for the game engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): only the members the scripts call. Engine.cs runs their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object {
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null and is false, as in the engine.
		static bool IsNull(Object o) {
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		/// <summary>
		/// Compares references only, so a destroyed object's Equals(null) is false here, while
		/// Unity's Equals treats it the same way as ==.
		/// </summary>
		public override bool Equals(object other) {
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static T Instantiate<T>(T original) where T : Object {
			GameObject copy = Copy((GameObject)(Object)original);
			Engine.Awaken();
			return (T)(Object)copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) {
			GameObject copy = Copy((GameObject)original);
			copy.transform.SetParent(parent);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Awaken();
			return copy;
		}

		// Copies the object with its children and components, and points every reference to a part
		// of the original at the copy's part.
		static GameObject Copy(GameObject original) {
			Dictionary<Object, Object> parts = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, parts);
			foreach (Object part in parts.Values) {
				if (part is Transform || part is GameObject) {
					continue;
				}
				for (Type type = part.GetType(); type != typeof(Component); type = type.BaseType) {
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						Object value = field.GetValue(part) as Object;
						if ((object)value != null && parts.ContainsKey(value)) {
							field.SetValue(part, parts[value]);
						}
					}
				}
			}
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> parts) {
			// The copy keeps the original's name; Unity gives the cloned root a (Clone) suffix, so
			// here Find by the prefab's name can match a copy.
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.SetActive(original.activeSelf);
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.rotation = original.transform.rotation;
			copy.transform.localScale = original.transform.localScale;
			parts[original] = copy;
			parts[original.transform] = copy.transform;
			foreach (Component component in original.components.Skip(1)) {
				Component part = (Component)component.MemberwiseClone();
				part.gameObject = copy;
				if (part is MonoBehaviour behaviour) {
					behaviour.awoken = behaviour.started = false;
				}
				copy.components.Add(part);
				parts[component] = part;
			}
			foreach (Transform child in original.transform.children) {
				CopyTree(child.gameObject, copy.transform, parts);
			}
			return copy;
		}

		/// <summary>
		/// Takes effect at once; Unity defers destruction to the end of the frame, so there the
		/// object still compares unequal to null right after the call.
		/// </summary>
		public static void Destroy(Object obj) {
			if (!obj) {
				return;
			}
			if (obj is GameObject gameObject) {
				foreach (Transform child in gameObject.transform.children.ToList()) {
					Destroy(child.gameObject);
				}
				foreach (Component component in gameObject.components) {
					component.destroyed = true;
				}
				gameObject.transform.SetParent(null);
				GameObject.scene.Remove(gameObject);
			} else if (obj is Component component) {
				// Unity refuses to destroy a Transform; here it would be removed from the list
				// like any other component.
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target) {
			Transform root = target is GameObject gameObject ? gameObject.transform : ((Component)target).transform;
			while (root.parent != null) {
				root = root.parent;
			}
			root.gameObject.kept = true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public class GameObject : Object {
		// Live scene objects, oldest first. Prefabs in the asset table are not among them.
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;
		public string tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			scene.Add(this);
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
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
			// The name is matched whole; Unity's Find also accepts a slash-separated path through
			// the hierarchy.
			return scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag) {
			return scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }

		// Children follow their parent's position; rotation and scale are kept per object.
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public int childCount {
			get { return children.Count; }
		}

		public void SetParent(Transform newParent) {
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 world = position;
			if (parent != null) {
				parent.children.Remove(this);
			}
			parent = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
			if (worldPositionStays) {
				position = world;
			}
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public void Invoke(string methodName, float time) {
			Engine.AddInvoke(this, methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName) {
			Engine.CancelInvoke(this, methodName);
		}

		public void StartCoroutine(string methodName) {
			Engine.AddCoroutine(this, (IEnumerator)Engine.Call(this, methodName), methodName);
		}

		public void StartCoroutine(IEnumerator routine) {
			Engine.AddCoroutine(this, routine, null);
		}

		public void StopCoroutine(string methodName) {
			Engine.StopCoroutine(this, methodName);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}
}
