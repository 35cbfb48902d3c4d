/*
 * Moves the van marker between numbered map items for MenuMap. MenuMap supplies the item positions
 * and is told when a trip ends. GoTo either places the van at once, walks it with position tweens
 * for short trips, or teleports it with an elastic scale-in for longer ones. Each walk step's
 * tween end calls OnTravelStepFinished, which starts the next step until the goal is reached.
 * SetManager must be called before any move.
 */
using UnityEngine;

public class VanSprite : MonoBehaviour
{

	private MenuMap manager;

	private int currentItemNumber = -1;
	private int goalItemNumber = -1;
	private int stepGoal = -1;

	private bool traveling = false;
	private float stepTravelTime = 0.5f;
	private bool teleporting = false;
	private float teleportDuration = 0.8f;

	private float vanXOffset = -80f;

	private Transform vanSpriteTransform;

	// Use this for initialization
	void Start ()
	{
		EventDelegate.Add(gameObject.GetComponent<TweenPosition>().onFinished, OnTravelStepFinished);
		EventDelegate.Add(gameObject.GetComponent<TweenScale>().onFinished, OnTravelScaleFinished);
		vanSpriteTransform = transform.GetChild(0);
	}

	public void SetManager(MenuMap _manager)
	{
		manager = _manager;
	}

	public void Reset()
	{
		GetComponent<TweenPosition>().enabled = false;
		GetComponent<TweenScale>().enabled = false;
		transform.localScale = Vector3.one * 0.00001f;
		traveling = false;
		teleporting = false;
		currentItemNumber = -1;
		goalItemNumber = -1;
		stepGoal = -1;
	}

	public bool GoTo(int destination, bool immediate = false)
	{
		// A repeated request for the current goal returns false, whether the van is already there
		// or still on its way.
		if(destination == goalItemNumber)
		{
			if(destination == currentItemNumber) // already going there
			{
				return false;
			}
			else // is already passing by
			{
				return false;
			}
		}

		if(immediate)
		{
			transform.localScale = Vector3.one;
			transform.localPosition = GetItemPosition(destination);
			goalItemNumber = destination;
			currentItemNumber = destination;
			return true;
		}

		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.VanMove);

		goalItemNumber = destination;

		// If the van is mid-step and facing away from the new goal, or that goal is its last item,
		// the distance and next step are counted from the running step's target.
		if(traveling)
		{
			// if on destination or oriented away from destination :
			if(currentItemNumber == goalItemNumber || Mathf.Sign(stepGoal - currentItemNumber) != Mathf.Sign(goalItemNumber - currentItemNumber))
			{
				// go back to currentitemNumber
				currentItemNumber = stepGoal;
			}
		}

		int distance = Mathf.Abs(goalItemNumber - currentItemNumber);
		// Trips of up to 2 items are walked and longer ones teleport. For example, going from item
		// 1 to item 4 teleports.
		if(distance <= 2)
		{
			LaunchTravelStep();
		}
		else
		{
			LaunchTravelTeleport();
		}

		return true;
	}

	public bool IsAlreadyHere(int destination)
	{
		if(teleporting)
		{
			return false;
		}
		else if(destination == goalItemNumber && destination == currentItemNumber)
		{
			return true;
		}
		return false;
	}

	private void LaunchTravelStep()
	{
		int distance = Mathf.Abs(goalItemNumber - currentItemNumber);

		// Two-item trips pass through the midpoint. From 3 to 5, the first step targets 4, and the
		// end of that step walks on to 5.
		int stepTarget = (distance <= 1) ? goalItemNumber : (goalItemNumber + currentItemNumber)/2;

		Vector3 stepGoalPosition = GetItemPosition(stepTarget);
		
		if(stepGoalPosition.x > transform.localPosition.x) transform.localScale = Vector3.one;
		else
		{
			Vector3 scale = Vector3.one;
			scale.x = -1;
			transform.localScale = scale;
		}

		vanSpriteTransform.localPosition = new Vector3(transform.localScale.x * vanXOffset, 0, 0);
		TweenPosition.Begin(gameObject, stepTravelTime, stepGoalPosition);
		stepGoal = stepTarget;
		traveling = true;
	}

	private void LaunchTravelTeleport()
	{
		if(traveling)
		{
			GetComponent<TweenPosition>().enabled = false;
			traveling = false;
		}

		// The van shrinks to near zero at the goal and grows back. OnTravelScaleFinished then
		// marks the goal as reached.
		transform.localScale = Vector3.one * 0.0001f;
		transform.localPosition = GetItemPosition(goalItemNumber);
		vanSpriteTransform.localPosition = new Vector3(vanXOffset, 0, 0);

		UITweener tween = TweenScale.Begin(gameObject, teleportDuration, Vector3.one);
		tween.method = UITweener.Method.ElasticIn;
		teleporting = true;
	}

	// Transform steps events
	private void OnTravelScaleFinished()
	{
		currentItemNumber = goalItemNumber;
		teleporting = false;
		OnTravelFinished();
	}

	private void OnTravelStepFinished()
	{
		currentItemNumber = stepGoal;
		traveling = false;
		transform.localScale = Vector3.one;
		vanSpriteTransform.localPosition = new Vector3(vanXOffset, 0, 0);

		if(currentItemNumber == goalItemNumber)
		{
			OnTravelFinished();
		}
		else
		{
			LaunchTravelStep();
		}
	}

	private void OnTravelFinished()
	{
		manager.OnVanTravelFinished();
	}

	private Vector3 GetItemPosition(int itemNumber)
	{
		return manager.GetItemPosition(itemNumber);
	}

	private void Update()
	{
		if(traveling)
		{
			// Integer Random.Range gives -5 to 9, so rand is -0.5 to 0.9. Its fourth power times
			// 10 gives a vertical jitter from 0 up to about 6.56 while the van walks.
			float rand = Random.Range(-5, 10) / 10.0f;
			rand *= rand * rand * rand * 10;
			vanSpriteTransform.localPosition = new Vector3(transform.localScale.x * vanXOffset, rand, 0f);
		}
	}

	public bool IsMoving()
	{
		return traveling || teleporting;
	}
}
