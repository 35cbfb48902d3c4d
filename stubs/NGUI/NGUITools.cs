// Stand-in for the widget kit's helpers: object activation, children, destruction, widget bounds, text alignment.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	/// <summary>Frame time of the widget kit, which runs on even while the game's time scale is 0.</summary>
	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go)
		{
			go.SetActive(state);
		}
	}

	/// <summary>A new empty object under the parent.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	/// <summary>A copy of the prefab under the parent, at the parent's origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		go.name = prefab.name;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
	}

	/// <summary>A new child of the object holding a widget of type T.</summary>
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		return AddChild(go).AddComponent<T>();
	}

	/// <summary>Destroys the object; a game object leaves its parent at once.</summary>
	public static void Destroy(Object obj)
	{
		if (obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.transform.parent = null;
			}
			Object.Destroy(obj);
		}
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}
}

public static class NGUIMath
{
	/// <summary>The box around every widget under the transform (itself included), in its local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo)
	{
		UIWidget[] widgets = relativeTo.GetComponentsInChildren<UIWidget>();
		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		bool first = true;
		foreach (UIWidget w in widgets)
		{
			Vector2 p = w.pivotOffset;
			float left = -p.x * w.width;
			float bottom = -p.y * w.height;
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3(left + (i % 2) * w.width, bottom + (i / 2) * w.height, 0f);
				corner = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (first)
				{
					bounds = new Bounds(corner, Vector3.zero);
					first = false;
				}
				else
				{
					bounds.Encapsulate(corner);
				}
			}
		}
		return bounds;
	}
}

public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
	}
}
