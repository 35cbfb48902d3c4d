// Stand-in for the engine's base object: identity, "destroyed means null", Instantiate/Destroy and the object searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		internal bool destroyed;
		internal bool destroyPending;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = Alive(a);
			bool aliveB = Alive(b);
			if (!aliveA || !aliveB)
			{
				return aliveA == aliveB;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return !Alive(this);
			}
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextId;
			copy.destroyed = false;
			copy.destroyPending = false;
			return copy;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			if (!Alive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (original is GameObject)
			{
				return Cloner.Clone((GameObject)original, null, null);
			}
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = Cloner.Clone(c.gameObject, null, null);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			Object o = original.ShallowCopy();
			o.name = original.name + "(Clone)";
			return o;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (!Alive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null)
			{
				return Instantiate(original);
			}
			GameObject copy = Cloner.Clone(source, position, rotation);
			if (original is Component)
			{
				return copy.components[source.components.IndexOf((Component)original)];
			}
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj))
			{
				return;
			}
			Loop.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		// ---- searches over live objects ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in Loop.gameObjects)
			{
				if (!Alive(go) || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					result.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (Alive(c) && type.IsInstanceOfType(c))
					{
						result.Add(c);
					}
				}
			}
			Array typed = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), result.Count);
			for (int i = 0; i < result.Count; i++)
			{
				typed.SetValue(result[i], i);
			}
			return (Object[])typed;
		}
	}

	// Copies a GameObject hierarchy for Instantiate: shallow copy of each component, references into the copied hierarchy remapped.
	static class Cloner
	{
		public static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Vector3 worldPos = original.transform.position;
			Quaternion worldRot = original.transform.rotation;
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = position ?? worldPos;
			copy.transform.localRotation = rotation ?? worldRot;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Value is Component && !(pair.Value is Transform))
				{
					Remap(pair.Value, map);
				}
			}
			Loop.Register(copy);
			Loop.Activate(copy, true);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name, false);
			go.tag = original.tag;
			go.layer = original.layer;
			go.selfActive = original.selfActive;
			map[original] = go;
			Transform t = go.transform;
			t.localPositionValue = original.transform.localPositionValue;
			t.localRotationValue = original.transform.localRotationValue;
			t.localScaleValue = original.transform.localScaleValue;
			map[original.transform] = t;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
			}
			foreach (Component c in original.components)
			{
				if (c is Transform || !Object.Alive(c))
				{
					continue;
				}
				Component cc = (Component)c.ShallowCopy();
				cc.ResetCopy(go);
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in original.transform.children)
			{
				CopyTree(child.gameObject, t, map);
			}
			return go;
		}

		// Fields of a component, or of a serializable object nested in one: references into the copied tree
		// point at the copies, and nested serializable objects are copied, as the engine's serializer does.
		static void Remap(object target, Dictionary<Object, Object> map)
		{
			for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(target);
					if (value == null)
					{
						continue;
					}
					if (value is Object)
					{
						Object mapped;
						if (map.TryGetValue((Object)value, out mapped))
						{
							f.SetValue(target, mapped);
						}
					}
					else if (IsNested(value))
					{
						f.SetValue(target, CopyNested(value, map));
					}
					else if (value is Array)
					{
						Array copy = (Array)((Array)value).Clone();
						if (copy.Rank == 1)
						{
							RemapList(copy, map);
						}
						f.SetValue(target, copy);
					}
					else if (value is IList && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						IList copy = (IList)Activator.CreateInstance(f.FieldType, value);
						RemapList(copy, map);
						f.SetValue(target, copy);
					}
				}
			}
		}

		static void RemapList(IList list, Dictionary<Object, Object> map)
		{
			for (int i = 0; i < list.Count; i++)
			{
				Object item = list[i] as Object;
				Object mapped;
				if (item != null && map.TryGetValue(item, out mapped))
				{
					list[i] = mapped;
				}
				else if (list[i] != null && IsNested(list[i]))
				{
					list[i] = CopyNested(list[i], map);
				}
			}
		}

		static bool IsNested(object value)
		{
			Type type = value.GetType();
			return type.IsClass && !(value is Delegate) && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyNested(object value, Dictionary<Object, Object> map)
		{
			object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			Remap(copy, map);
			return copy;
		}
	}
}
