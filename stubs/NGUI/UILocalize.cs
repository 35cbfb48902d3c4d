// Stand-in for the widget kit's localized label: puts the text of its key on the label of its object,
// when enabled and again when the language changes.
using System.Collections.Generic;
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	static List<UILocalize> mActive = new List<UILocalize>();

	public string key;

	void OnEnable()
	{
		mActive.Add(this);
		Localize();
	}

	void OnDisable()
	{
		mActive.Remove(this);
	}

	void Start()
	{
		Localize();
	}

	void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key))
		{
			label.text = Localization.Get(key);
		}
	}

	public static void LocalizeAll()
	{
		foreach (UILocalize localize in new List<UILocalize>(mActive))
		{
			if (localize)
			{
				localize.Localize();
			}
		}
	}
}
