/*
 * Animates a numeric label that counts from a start value to an end value over
 * incrementationDuration seconds of real time. Each shown value is formatted by
 * Helper.GetSpacedScore and followed by a suffix. Init sets the range and direction, Begin starts
 * the count, Update interpolates each frame and SkipToEnd jumps straight to the end. GoTo chains
 * Init and Begin from the current value. A linked label can be pushed along when this one passes
 * it, and events report changes, threshold crossings, pushes to the linked label and the end of
 * counting.
 */
using UnityEngine;

public class IncrementingLabel : MonoBehaviour {
	
	public delegate void IncrementingLabelEvent();
	public event IncrementingLabelEvent labelDidEndIncrementing;
	public event IncrementingLabelEvent labelDidIncrementLinkedLabel;
	public event IncrementingLabelEvent labelDidChange;
	public event IncrementingLabelEvent labelDidPassThreshold;
	
	/// <summary>
	/// Fetched in OnEnable; Init and SkipToEnd write to it, so the object must have been enabled
	/// first.
	/// </summary>
	UILabel label;
	
	//Compteur
	public float startDate;
	public bool isIncrementing;
	public float incrementationDuration = 1.5f;

	long startValue;
	long endValue;
	bool isAscending = true;
	
	long currentValue;

	private string suffix = "";
	public bool exponantial = true;
	
	/// <summary>
	/// A value of -1 turns off the threshold check.
	/// </summary>
	public long highlightThreshold = -1;
	
	private IncrementingLabel linkedILabel;
	/// <summary>
	/// Set by LinkWithIncrementingLabel. Both are true when the two values were equal at link time,
	/// and then the linked label is pushed in either direction.
	/// </summary>
	private bool linkedLabelIsBelow;
	private bool linkedLabelIsAbove;
	
	public bool doNotCount = false;

    void OnEnable() {
        label = GetComponent<UILabel>();
    }

	void Start () {
	}
	
	void Update()
	{			
		if(isIncrementing)
		{
			long previousCurrentValue = currentValue;
			
			// Real time is used, so the count runs regardless of Time.timeScale.
			float ratio = ((Time.realtimeSinceStartup-startDate)/incrementationDuration);
			if(ratio >= 1)
			{
				//on est arrivé à la fin
				label.text = Helper.GetSpacedScore( endValue ) + suffix;
				
				if (currentValue != endValue)
				{
					OnLabelDidChange();
				}
				
				currentValue = endValue;
				
				//on update le label lié si on monte plus haut que le label lié
				if ((linkedLabelIsAbove && endValue > linkedILabel.GetCurrentValue()) || (linkedLabelIsBelow && endValue < linkedILabel.GetCurrentValue()))
				{
					// The linked label is pushed only when this value goes past it in the
					// direction recorded at link time.
					linkedILabel.SetValue(endValue);
					if (labelDidIncrementLinkedLabel != null)
					{
						labelDidIncrementLinkedLabel();
					}
				}
				
				if (highlightThreshold != -1)
				{
					// Fires when this frame's step crosses the threshold in the counting
					// direction. When ascending, that means previous <= threshold < current.
					if ( (isAscending && previousCurrentValue <= highlightThreshold && currentValue > highlightThreshold) ||
						 (!isAscending && previousCurrentValue >= highlightThreshold && currentValue < highlightThreshold) )
					{
						if (labelDidPassThreshold != null)
						{
							labelDidPassThreshold();
						}
					}
				}
				
				isIncrementing = false;
				
				if(labelDidEndIncrementing != null)
				{
					labelDidEndIncrementing();
				}
			}
			else
			{
				//on est au début ou au milieu
				
				float remainingRatio = 1 - ratio;
				
				if(exponantial)
				{
					// Squaring the remaining ratio makes the count ease out. At ratio 0.5 the
					// remaining ratio becomes 0.25, so 75% of the distance is shown after half the
					// time.
					remainingRatio *= remainingRatio;
				}
				
				// For a start of 0 and an end of 1000 with exponential easing at ratio 0.5, this
				// gives 750. The cast to long truncates.
				long interValue = (long) (startValue+((endValue-startValue)*(1-remainingRatio)));
				
				if (isAscending && interValue > endValue ||
				    !isAscending && interValue < endValue)
				{
					Debug.Log ("Error in IncrementingLabel");
					// Clamps any value that overshoots the end in the counting direction.
					interValue = endValue;
				}
				
				// --------------------------------------------------- Affichage local
				label.text = Helper.GetSpacedScore( interValue ) + suffix;
				
				if (currentValue != interValue)
				{
					OnLabelDidChange();
				}
				
				currentValue = interValue;
				
				//on update le label lié si on monte plus haut que le label lié
				if ((linkedLabelIsAbove && interValue > linkedILabel.GetCurrentValue()) || (linkedLabelIsBelow && interValue < linkedILabel.GetCurrentValue()))
				{
					linkedILabel.SetValue(interValue);
					if (labelDidIncrementLinkedLabel != null)
					{
						labelDidIncrementLinkedLabel();
					}
				}
				
				if (highlightThreshold != -1)
				{
					// Same crossing test as at the end of the count, applied to this frame's step.
					if ( (isAscending && previousCurrentValue <= highlightThreshold && currentValue > highlightThreshold) ||
					     (!isAscending && previousCurrentValue >= highlightThreshold && currentValue < highlightThreshold) )
					{
						if (labelDidPassThreshold != null)
						{
							labelDidPassThreshold();
						}
					}
				}
					
				//si on est arrivé a la fin de l'incrementation
				if (interValue == endValue)
				{
					// If the interpolated value already equals the end before the ratio reaches 1,
					// counting stops here and the end event fires.
					isIncrementing = false;
					
					if(labelDidEndIncrementing != null)
					{
						labelDidEndIncrementing();
					}
				}
			}
		}
	}
	
	public long GetCurrentValue()
    {
		return currentValue;
	}
	
	/// <summary>
	/// Ignored before OnEnable has fetched the label and when the value is unchanged. It does not
	/// change startValue or endValue, so a count in progress replaces this value on its next frame.
	/// </summary>
	public void SetValue(long newValue)
    {
        if (label != null && currentValue != newValue)
        {
		    label.text = Helper.GetSpacedScore( newValue ) + suffix;
		    currentValue = newValue;

			OnLabelDidChange();
        }
	}
	
	//Nettoie les valeurs précédentes du compteur
	public void Init(long _startValue, long _endValue, string _suffix = "")
    {
		// Stops any running count. Equal start and end values count as ascending.
		isIncrementing = false;
		
		label.text = Helper.GetSpacedScore(_startValue) + _suffix;
		
		startValue = _startValue;
		endValue = _endValue;
		
		currentValue = startValue;
		
		if (endValue < startValue)
        {
			isAscending = false;
		}
		else
        {
			isAscending = true;
		}
		
		suffix = _suffix;
	}

    // On refait le Init en gardant la valeur actuelle du label comme startValue
    public void GoTo(long _newValue)
    {
        // GoTo passes an empty suffix, so a suffix set by an earlier Init is dropped.
        Init(currentValue, _newValue,string.Empty);
        Begin();
    }

    public void LinkWithIncrementingLabel(IncrementingLabel otherILabel)
    {
        linkedILabel = otherILabel;
        
		// The two checks are independent, so equal values set both directions.
		if (linkedILabel.GetCurrentValue() >= GetCurrentValue())
        {
			linkedLabelIsAbove = true;
		}
		
		if (linkedILabel.GetCurrentValue() <= GetCurrentValue())
        {
			linkedLabelIsBelow = true;
		}
	}

	public void Begin()
    {
		// With doNotCount set, no counting happens and the end event fires at once, leaving the
		// label at the start value from Init.
		if(!doNotCount)
        {
			isIncrementing = true;
			startDate = Time.realtimeSinceStartup;
		}
        else
        {
            if (labelDidEndIncrementing != null)
            {
                labelDidEndIncrementing();
            }		
		}	
	}

	// remove the label effect by jumping to the ending value at once
	public void SkipToEnd()
    {
		// Does nothing when doNotCount is set.
		if(doNotCount) return;
		
		isIncrementing = false;
		
		label.text = Helper.GetSpacedScore( endValue ) + suffix;
		
		// The value is captured before it is overwritten, so the threshold check sees the whole
		// jump as a single step.
		long previousCurrentValue = currentValue;
		
		if (currentValue != endValue)
		{
			OnLabelDidChange();
		}
				
		currentValue = endValue;
		
		if ( (linkedLabelIsAbove && endValue > linkedILabel.GetCurrentValue()) || 
			 (linkedLabelIsBelow && endValue < linkedILabel.GetCurrentValue()))
		{
			linkedILabel.SetValue(endValue);
			if (labelDidIncrementLinkedLabel != null)
			{
				labelDidIncrementLinkedLabel();
			}
		}
		
		if (highlightThreshold != -1)
		{
			if ( (isAscending && previousCurrentValue <= highlightThreshold && currentValue > highlightThreshold) ||
			     (!isAscending && previousCurrentValue >= highlightThreshold && currentValue < highlightThreshold) )
			{
				if (labelDidPassThreshold != null)
				{
					labelDidPassThreshold();
				}
			}
		}
	}

	private void OnLabelDidChange()
	{
		// Raised from Update, SetValue and SkipToEnd, and only when the shown value actually
		// changes.
		if (labelDidChange != null)
		{
			labelDidChange();
		}
	}
}
