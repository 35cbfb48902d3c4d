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

		/// <summary>
		/// Any string is accepted as a tag here, and FindWithTag gives null for a tag that no live
		/// active object carries; the engine throws for a tag not defined in its tag list, both
		/// when one is set and when one is searched for.
		/// </summary>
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
			SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			if (!Loop.Send(this, methodName, value) && activeInHierarchy)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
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
			foreach (GameObject go in Loop.gameObjects)
			{
				if (Alive(go) && go.activeInHierarchy && go.tag == tag)
				{
					return go;
				}
			}
			return null;
		}
	}
}
