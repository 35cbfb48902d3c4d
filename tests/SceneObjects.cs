using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Builds a scene's own objects as the engine would load them: each object field of a scene component
// that the scene wires gets its own child object (with the component of the field's type), down to
// the given depth.
static class SceneObjects
{
	public static T Make<T>(string name, int depth) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		Wire(component, depth);
		return component;
	}

	// The lair scene: its manager, screens, scroll menu and character selection.
	public static TurtlesLairManager MakeLair()
	{
		TurtlesLairManager lair = Make<TurtlesLairManager>("TurtlesLairManager", 3);
		lair.scrollMenu.scrollMenuPanel.AddComponent<UIScrollView>();
		lair.scrollMenu.scrollMenuPanel.AddComponent<UIPanel>();
		Add<MenuMain>(lair.menuMain, 1);
		Add<MenuNinja>(lair.menuNinja, 1);
		Add<MenuBoosts>(lair.menuBoosts, 1);
		Add<MenuGears>(lair.menuGears, 1);
		Add<MenuTraining>(lair.menuTraining, 1);
		Add<MenuMap>(lair.menuMap, 1);
		Add<MenuOptions>(lair.menuOptions, 1);
		Add<MenuBank>(lair.menuBank, 1);
		Add<MenuShop>(lair.menuShop, 1);
		Add<MenuTrophies>(lair.menuTrophies, 1);
		Add<MenuCredits>(lair.menuCredits, 1);
		lair.characterSelection.selectButtons = new UIButton[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject button = new GameObject("Select" + i);
			button.transform.parent = lair.characterSelection.transform;
			lair.characterSelection.selectButtons[i] = button.AddComponent<UIButton>();
			new GameObject("Label").AddComponent<UILabel>().transform.parent = button.transform;
		}
		lair.gameObject.SetActive(true);
		return lair;
	}

	// A wired object's own script, itself wired.
	public static T Add<T>(GameObject go, int depth) where T : Component
	{
		T component = go.AddComponent<T>();
		Wire(component, depth);
		return component;
	}

	public static void Wire(Component component, int depth)
	{
		if (depth <= 0)
		{
			return;
		}
		for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (field.GetValue(component) != null && !(field.GetValue(component) is UnityEngine.Object o && !o))
				{
					continue;
				}
				Type fieldType = field.FieldType;
				if (fieldType == typeof(GameObject))
				{
					GameObject child = new GameObject(field.Name);
					child.transform.parent = component.transform;
					field.SetValue(component, child);
				}
				else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && fieldType != typeof(Transform))
				{
					GameObject child = new GameObject(field.Name);
					child.transform.parent = component.transform;
					Component c = child.AddComponent(fieldType);
					field.SetValue(component, c);
					Wire(c, depth - 1);
				}
			}
		}
	}
}
