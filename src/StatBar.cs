/*
 * Draws a stat as a row of 20 cell sprites split into normal, malus and bonus cells, which fill or
 * empty one step every cellFillDuration. UpdateValue turns base and current values into cell goals
 * on a 20-cell scale of the type's maximum. StepUpdateCells moves each count one step toward its
 * goal, redraws the cells and re-arms stepTimer until every goal is met, while Update counts that
 * timer down. The first Update picks the icon from the type and hides every cell, and compact
 * moves the parts to a tighter layout in Start.
 */
using UnityEngine;

public class StatBar : MonoBehaviour
{
	public enum EStatBarType
	{
		Default,
		Life,
		BasicDamages,
		TurtleMeterSpeed,
	}
	/// <summary>
	/// bars must hold at least this many sprites, since cells are indexed up to 19.
	/// </summary>
	private const int barsAmount = 20;
	private const float lifeMaxValue = 200.0f;
	private const float basicDamagesMaxValue = 6.0f;
	private const float turtleMeterSpeedMaxValue = 1.0f;
	private const float cellFillDuration = 0.03f;
	
	private const string fullCellSpriteName = "StatBarCell_full";
	private const string bonusCellSpriteName = "StatBarCell_bonus";
	private const string malusCellSpriteName = "StatBarCell_malus";
	
	public UISprite[] bars;
	public UISprite	 icon;
	public GameObject barsContainer;
	public GameObject barBg;

	public bool		compact = false;
	
	public StatBar.EStatBarType type = StatBar.EStatBarType.Default;

	private bool initialized = false;
	
	private int goalNormal = 0;
	private int goalBonus = 0;
	private int goalMalus = 0;
	private int currentNormal = 0;
	private int currentBonus = 0;
	private int currentMalus = 0;
	/// <summary>
	/// A negative value means no step is pending.
	/// </summary>
	private float stepTimer = -1;
	
	// Use this for initialization
	void Start ()
	{
		if (compact)
		{
			// changer la position des éléments
			icon.transform.localPosition = new Vector3(-220, 50, 0);
			barsContainer.transform.localPosition = new Vector3(-250, -45, 0);
			barBg.transform.localPosition = new Vector3(4, -45, 0);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// lazy init, car on ne sait pas dans l'ordre de quel Awake/Start sera appelé en premier,
		// et il se peut que cette classe-ci le soit avant le "activeBars"
		if (initialized == false)
		{
			if (type == StatBar.EStatBarType.Default)
			{
				Debug.LogWarning("Warning: a stat bar has not been attributed a correct type.");
			}
			else
			{
				// Any type other than BasicDamages and Life, that is TurtleMeterSpeed, gets
				// "iconTP".
				icon.spriteName = (type == StatBar.EStatBarType.BasicDamages ? "iconDamage" : (type == StatBar.EStatBarType.Life ? "iconHP" : "iconTP"));
				icon.MakePixelPerfect();
			}
			foreach (UISprite sprite in bars)
			{
				NGUITools.SetActive(sprite.gameObject, false);
			}
			initialized = true;
		}
		
		if (stepTimer >= 0)
		{
			// Counts down in frame time. Crossing zero runs one step, which sets the timer again
			// only if a goal remains.
			stepTimer -= Time.deltaTime;
			if (stepTimer < 0)
			{
				StepUpdateCells();
			}
		}
	}
	
	/// <summary>
	/// Example for Life (maximum 200): base 150 and current 100 give 10 normal and 15-10 = 5 malus
	/// cells; base 100 and current 130 give 10 normal and 13-10 = 3 bonus cells.
	/// </summary>
	public void UpdateValue(float baseValue, float currentValue, bool immediate = false)
	{
		if (currentValue < baseValue)
		{
			// Each value is truncated to whole cells before subtracting, so the malus or bonus
			// count is the difference in filled cells.
			goalNormal = (int)(20f * currentValue / GetMaxValue());
			goalMalus = (int)(20f * baseValue / GetMaxValue()) - (int)(20f * currentValue / GetMaxValue());
			goalBonus = 0;
		}
		else
		{
			goalNormal = (int)(20f * baseValue / GetMaxValue());
			goalMalus = 0;
			goalBonus = (int)(20f * currentValue / GetMaxValue()) - (int)(20f * baseValue / GetMaxValue());
		}
		goalNormal = Mathf.Min(goalNormal, barsAmount);
		goalMalus = Mathf.Min(goalMalus, barsAmount);
		goalBonus = Mathf.Min(goalBonus, barsAmount);
		// Runs the first step right away; the rest come from Update.
		StepUpdateCells();
	}
	
	void StepUpdateCells()
	{
		if (currentNormal != goalNormal)
		{
			// One step per kind per call, so a change of 10 cells takes 10 steps, about 0.3 s.
			currentNormal = goalNormal > currentNormal ? currentNormal + 1 : currentNormal - 1; 
		}
		if (currentMalus != goalMalus)
		{
			currentMalus = goalMalus > currentMalus ? currentMalus + 1 : currentMalus - 1; 
		}
		if (currentBonus != goalBonus)
		{
			currentBonus = goalBonus > currentBonus ? currentBonus + 1 : currentBonus - 1; 
		}
		for (int idx = 0; idx < currentNormal; idx++)
		{
			NGUITools.SetActive(bars[idx].gameObject, true);
			bars[idx].spriteName = fullCellSpriteName;
		}
		// Malus cells follow the normal ones and bonus cells follow the malus. Each run stops at
		// barsAmount, so when the total passes 20, the bonus cells are cut first.
		for (int idx = currentNormal; idx < Mathf.Min(currentNormal + currentMalus, barsAmount); idx++)
		{
			NGUITools.SetActive(bars[idx].gameObject, true);
			bars[idx].spriteName = malusCellSpriteName;
		}
		for (int idx = currentNormal + currentMalus; idx < Mathf.Min(currentNormal + currentMalus + currentBonus, barsAmount); idx++)
		{
			NGUITools.SetActive(bars[idx].gameObject, true);
			bars[idx].spriteName = bonusCellSpriteName;
		}
		// Cells past the filled ones are hidden.
		for (int idx = currentNormal + currentMalus + currentBonus; idx < barsAmount; idx++)
		{
			NGUITools.SetActive(bars[idx].gameObject, false);
		}
		
		if (currentNormal != goalNormal || currentBonus != goalBonus || currentMalus != goalMalus)
		{
			stepTimer = cellFillDuration;
		}
		// Marks the icon's panel dirty so the changed sprites are redrawn.
		if (icon.panel != null)
		{
			icon.panel.SetDirty();
		}
	}
	
	float GetMaxValue()
	{
		switch(type)
		{
		case StatBar.EStatBarType.Life: return lifeMaxValue;
		case StatBar.EStatBarType.BasicDamages: return basicDamagesMaxValue;
		case StatBar.EStatBarType.TurtleMeterSpeed: return turtleMeterSpeedMaxValue;
		// With the default maximum of 100000 an untyped bar shows almost no cells.
		default: return 100000.0f;
		}
	}
}
