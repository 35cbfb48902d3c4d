/*
 * Shows a currency amount on this object's UILabel and animates increases as a count-up.
 * Subclasses supply the value, the change event through SubscribeToEvent and, optionally, the
 * sound. Decreases show at once. Increases wait until OnMoneyLabelReadyForUpdate calls CanUpdate,
 * after which Update eases currentValue toward realValue and plays a sound every
 * intervalBetweenTwoSounds units.
 */
using UnityEngine;

public class MoneyLabel : MonoBehaviour
{
	public delegate void MoneyLabelEvent();
	public event MoneyLabelEvent MoneyLabelChanged;

	private int currentValue;
	private int realValue;
	private float counter;
	private bool canUpdate;
	private int lastSoundValue;

	private float counterDuration = 1.5F;
	private int intervalBetweenTwoSounds = 100;

	// Use this for initialization
	void Start ()
	{
		realValue = GetValue();
		currentValue = realValue;
		lastSoundValue = realValue;
		UpdateText();
	}

	protected void ValueChanged()
	{
		realValue = GetValue();
		if (realValue > currentValue)
		{
			counter = Time.realtimeSinceStartup + counterDuration;
			// Puts lastSoundValue one interval back, so the first step that raises the value
			// already plays a sound.
			lastSoundValue = currentValue - intervalBetweenTwoSounds;
		}
		else
		{
			currentValue = realValue;
			UpdateText();
		}
	}

	protected void ValueChangedImmediately()
	{
		realValue = GetValue();
		currentValue = realValue;
		UpdateText();
	}

	protected virtual int GetValue()
	{
		return 0;
	}

	protected virtual void PlaySound()
	{
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.CoinsIncrement);
	}

	void Update()
	{
		if (canUpdate)
		{
			if (currentValue != realValue)
			{

				// Fraction of the 1.5 s count-up left, floored at 0.001 and squared. Each frame
				// moves deltaTime divided by that, capped at 1, of the gap. Halfway through, for
				// example, 0.5 becomes 0.25, and a 0.02 s frame moves 8% of the gap; near the end
				// the fraction reaches 1 and the value snaps to realValue.
				float remaining = (counter - Time.realtimeSinceStartup) / counterDuration;
				if (remaining <= 0.0F)
				{
					remaining = 0.001F;
				}
				remaining *= remaining;

				float	deltaTime = Time.deltaTime;
				remaining = Mathf.Min(deltaTime / remaining, 1);

				currentValue = Mathf.Min((int)(currentValue + (realValue - currentValue) * remaining), realValue);

				if (currentValue - lastSoundValue > intervalBetweenTwoSounds)
				{
					PlaySound();
					lastSoundValue = currentValue;
				}

				if (currentValue == realValue)
				{
					PlaySound();
					lastSoundValue = currentValue;
					canUpdate = false;
				}
				UpdateText();
			}
		}
	}

	void UpdateText()
	{
		UILabel label = gameObject.GetComponent<UILabel>();
		label.text = Helper.GetSpacedScore(currentValue);

		if(MoneyLabelChanged != null){ MoneyLabelChanged();}
	}

	void CanUpdate()
	{
		counter = Time.realtimeSinceStartup + counterDuration;
		canUpdate = true;
	}

	void OnEnable()
	{
		realValue = GetValue();
		currentValue = realValue;
		UpdateText();
		SubscribeToEvent(true);	
		GameEventManager.OnMoneyLabelReadyForUpdate += CanUpdate;
		ForeignFontManager.LanguageChanged += UpdateText;
		// Cleared on each enable, so a count-up waits for the next ready event.
		canUpdate = false;
	}

	void OnDisable()
	{
		SubscribeToEvent(false);
		GameEventManager.OnMoneyLabelReadyForUpdate -= CanUpdate;
		ForeignFontManager.LanguageChanged -= UpdateText;
	}

	protected virtual void SubscribeToEvent(bool subscribe)
	{
	}
}
