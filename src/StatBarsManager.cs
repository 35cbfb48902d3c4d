/*
 * Routes stat updates to child StatBar components by type. Init collects the bars the first time
 * UpdateBar or ActiveBars runs, keeping the first bar found for each type and warning on
 * duplicates. Children added after that first call are not picked up.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatBarsManager : MonoBehaviour
{
	private Dictionary<StatBar.EStatBarType, StatBar> bars = null;
		
	private bool initialized = false;
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	void Init()
	{
		if (initialized == false)
		{
			bars = new Dictionary<StatBar.EStatBarType, StatBar>();
			foreach (StatBar sb in GetComponentsInChildren<StatBar>())
			{
				if (bars.ContainsKey(sb.type) == false)
				{
					bars.Add(sb.type, sb);
				}
				else
				{
					Debug.LogWarning("Warning: two bars have type " + sb.type.ToString());
				}
			}

			initialized = true;
		}
	}

	public void UpdateBar(StatBar.EStatBarType barType, float baseValue, float currentValue, bool immediate = false)
	{
		if (initialized == false)
		{
			Init();
		}
		// An unknown type logs a warning and changes nothing.
		if (bars.ContainsKey(barType))
		{
			bars[barType].UpdateValue(baseValue, currentValue, immediate);
		}
		else
		{
			Debug.LogWarning("Warning: Asked to update bar with type " + barType.ToString() + " but no bar of this type has been found.");
		}
	}

	public void ActiveBars(bool active)
	{
		if (initialized == false)
		{
			Init();
		}
		foreach (KeyValuePair<StatBar.EStatBarType, StatBar> kvp in bars)
		{
			// Shows or hides every registered bar's object together.
			NGUITools.SetActive(kvp.Value.gameObject, active);
		}
	}
}
