// Stand-in for the engine's GameObject: a named, tagged holder of components in a transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool live;
		internal bool keepOnLoad;
		Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			if (register)
			{
				Loop.Register(this);
			}
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return selfActive; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = ownTransform; t != null; t = t.parentTransform)
				{
					if (!t.owner.selfActive)
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (value == selfActive)
			{
				return;
			}
			bool was = activeInHierarchy;
			selfActive = value;
			if (live && was != activeInHierarchy)
			{
				Loop.Activate(this, value);
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		// ---- the engine's shortcut properties (GetComponent of the kind) ----

		public Renderer renderer
		{
			get { return this.GetComponent<Renderer>(); }
		}

		public AudioSource audio
		{
			get { return this.GetComponent<AudioSource>(); }
		}

		public Rigidbody rigidbody
		{
			get { return this.GetComponent<Rigidbody>(); }
		}

		public Animation animation
		{
			get { return this.GetComponent<Animation>(); }
		}

		// ---- components ----

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType);
			c.owner = this;
			components.Add(c);
			if (live && activeInHierarchy)
			{
				Loop.AwakeAndEnable(c);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && Alive(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type && Alive(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> result = new List<Component>();
			Collect(this, type, true, false, result);
			return result.Count > 0 ? result[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			Collect(this, typeof(T), true, includeInactive, result);
			return result.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = ownTransform; t != null; t = t.parentTransform)
			{
				if (t.owner.activeInHierarchy)
				{
					Component c = t.owner.GetComponent(typeof(T));
					if (c != null)
					{
						return (T)(object)c;
					}
				}
			}
			return default(T);
		}

		static void Collect<T>(GameObject go, Type type, bool children, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (type.IsInstanceOfType(c) && Alive(c))
				{
					result.Add((T)(object)c);
				}
			}
			if (children)
			{
				foreach (Transform child in go.ownTransform.children)
				{
					Collect(child.owner, type, true, includeInactive, result);
				}
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Loop.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(this, methodName, parameter) && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			bool received = Loop.Send(go, methodName, parameter);
			foreach (Transform child in go.ownTransform.children.ToArray())
			{
				received |= Broadcast(child.owner, methodName, parameter);
			}
			return received;
		}

		public void SendMessageUpwards(string methodName)
		{
			SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = ownTransform; t != null; t = t.parentTransform)
			{
				received |= Loop.Send(t.owner, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
			{
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
			}
		}

		// ---- searches ----

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Loop.gameObjects)
			{
				if (!Alive(go) || !go.activeInHierarchy || go.name != parts[parts.Length - 1])
				{
					continue;
				}
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parentTransform;
					match = t != null && t.owner.name == parts[i];
				}
				if (match && (!name.StartsWith("/") || t.parentTransform == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in Loop.gameObjects)
			{
				if (Alive(go) && go.activeInHierarchy && go.tag == tag)
				{
					result.Add(go);
				}
			}
			return result.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
