// Stand-in for the engine's player loop: object registry, Awake/OnEnable/Start/Update/LateUpdate calls by reflection,
// coroutine scheduling, end-of-frame destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Loop
	{
		class PendingDestroy
		{
			public Object target;
			public double due;
		}

		internal static List<GameObject> gameObjects = new List<GameObject>();
		static List<PendingDestroy> destroys = new List<PendingDestroy>();
		internal static List<WWW> pendingDownloads = new List<WWW>();
		// Answers of outside services (e.g. the store), given at the start of the next frame.
		internal static List<Action> nextFrameCalls = new List<Action>();
		internal static string pendingLevel;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// ---- registry and activation ----

		internal static void Register(GameObject go)
		{
			go.live = true;
			gameObjects.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Register(child.owner);
			}
		}

		// Runs Awake/OnEnable (active) or OnDisable (inactive) over a hierarchy whose active state changed.
		internal static void Activate(GameObject go, bool active)
		{
			if (active && !go.selfActive)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (!Object.Alive(c) || c.owner != go || (active && !go.activeInHierarchy))
				{
					continue;
				}
				if (active)
				{
					AwakeAndEnable(c);
				}
				else
				{
					Disable(c);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.owner.selfActive)
				{
					Activate(child.owner, active);
				}
			}
		}

		internal static void AwakeAndEnable(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (!c.awoken)
			{
				c.awoken = true;
				if (b != null)
				{
					Call(b, "Awake");
				}
			}
			if (b != null && b.enabledValue && !b.enableSent && Object.Alive(b) && b.owner.activeInHierarchy)
			{
				b.enableSent = true;
				Call(b, "OnEnable");
			}
		}

		static void Disable(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
			{
				return;
			}
			b.StopAllCoroutines();
			if (b.enableSent)
			{
				b.enableSent = false;
				Call(b, "OnDisable");
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			PendingDestroy d = new PendingDestroy();
			d.target = obj;
			d.due = Time.timeValue + Math.Max(0f, delay);
			destroys.Add(d);
			if (delay <= 0f)
			{
				obj.destroyPending = true;
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				Transform parent = go.transform.parentTransform;
				DestroyTree(go);
				if (parent != null)
				{
					parent.children.Remove(go.transform);
					go.transform.parentTransform = null;
				}
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				DestroyComponent(c);
				c.owner.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			// As in the engine, each script's OnDestroy runs while the object's other components are still there.
			foreach (Component c in go.components.ToArray())
			{
				SendDestroy(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.owner);
			}
			foreach (Component c in go.components.ToArray())
			{
				c.destroyed = true;
			}
			go.destroyed = true;
			gameObjects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			SendDestroy(c);
			c.destroyed = true;
		}

		static void SendDestroy(Component c)
		{
			if (c.destroyed || c.destroySent)
			{
				return;
			}
			c.destroySent = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Disable(b);
				if (b.awoken)
				{
					Call(b, "OnDestroy");
				}
			}
		}

		// ---- the frame ----

		internal static void Frame()
		{
			Time.Advance();
			foreach (WWW www in pendingDownloads.ToArray())
			{
				www.Complete();
			}
			pendingDownloads.Clear();
			foreach (Action call in nextFrameCalls.ToArray())
			{
				nextFrameCalls.Remove(call);
				try
				{
					call();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}

			List<MonoBehaviour> all = LiveBehaviours();
			foreach (MonoBehaviour b in all)
			{
				if (!b.started && Runnable(b))
				{
					b.started = true;
					IEnumerator routine = Call(b, "Start") as IEnumerator;
					if (routine != null)
					{
						b.StartCoroutine(routine);
					}
				}
			}
			// FixedUpdate and the physics step run exactly once a frame here, with the frame's
			// delta time; the engine runs them on a fixed timestep, zero or more times a frame.
			CallAll(all, "FixedUpdate");
			Physics.Step(Time.deltaTime);
			CallAll(all, "Update");
			ResumeCoroutines(all);
			foreach (Animation animation in Live<Animation>())
			{
				animation.Step(Time.deltaTime);
			}
			CallAll(all, "LateUpdate");
			EndOfFrame();
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject go in gameObjects.ToArray())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
					{
						result.Add((MonoBehaviour)c);
					}
				}
			}
			return result;
		}

		// The live components of a type on active objects.
		internal static List<T> Live<T>() where T : Component
		{
			List<T> result = new List<T>();
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (Object.Alive(go) && go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is T && Object.Alive(c))
						{
							result.Add((T)c);
						}
					}
				}
			}
			return result;
		}

		static bool Runnable(MonoBehaviour b)
		{
			return Object.Alive(b) && b.awoken && b.enabledValue && b.owner.activeInHierarchy;
		}

		static void CallAll(List<MonoBehaviour> all, string message)
		{
			foreach (MonoBehaviour b in all)
			{
				if (b.started && Runnable(b))
				{
					Call(b, message);
				}
			}
		}

		static void ResumeCoroutines(List<MonoBehaviour> all)
		{
			List<Coroutine> waiting = new List<Coroutine>();
			foreach (MonoBehaviour b in all)
			{
				if (Object.Alive(b))
				{
					waiting.AddRange(b.coroutines);
				}
			}
			foreach (Coroutine c in waiting)
			{
				if (!c.done && c.Ready())
				{
					c.Step();
				}
			}
		}

		static void EndOfFrame()
		{
			foreach (PendingDestroy d in destroys.ToArray())
			{
				if (d.due <= Time.timeValue + 1e-6)
				{
					destroys.Remove(d);
					if (Object.Alive(d.target))
					{
						DestroyNow(d.target);
					}
				}
			}
			if (pendingLevel != null)
			{
				pendingLevel = null;
				foreach (GameObject go in gameObjects.ToArray())
				{
					if (Object.Alive(go) && go.transform.parentTransform == null && !go.keepOnLoad)
					{
						DestroyNow(go);
					}
				}
				Time.LevelLoaded();
				foreach (GameObject go in gameObjects.ToArray())
				{
					// The level argument is always 0 here, where the engine passes the index of
					// the loaded level.
					Send(go, "OnLevelWasLoaded", 0);
				}
			}
		}

		internal static void Reset()
		{
			// OnDestroy handlers may make new objects: a few passes catch those too.
			for (int pass = 0; pass < 3 && gameObjects.Count > 0; pass++)
			{
				foreach (GameObject go in gameObjects.ToArray())
				{
					if (Object.Alive(go) && go.transform.parentTransform == null)
					{
						DestroyNow(go);
					}
				}
			}
			gameObjects.Clear();
			destroys.Clear();
			pendingDownloads.Clear();
			nextFrameCalls.Clear();
			pendingLevel = null;
			Physics.Reset();
		}

		// ---- messages by reflection ----

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		// Calls a message (no argument); exceptions are logged as the engine does.
		internal static object Call(Behaviour b, string name)
		{
			return Invoke(b, name, null);
		}

		internal static object Invoke(Behaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null)
			{
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				return m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// SendMessage to every script on one object; true when one had the method.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!Object.Alive(go) || !go.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && Object.Alive(b) && FindMethod(b.GetType(), name) != null)
				{
					received = true;
					Invoke(b, name, value);
				}
			}
			return received;
		}
	}
}
