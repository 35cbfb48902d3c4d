/*
 * Pops up a property name and a points value. Trigger fades both labels in while scaling to 1.1;
 * one-shot tween callbacks then settle the scale at 1, hold for 0.5 s, and fade and shrink the
 * popup away. The state field records which callback is pending, so a new Trigger in mid-animation
 * can detach it before restarting. OnEnable resets the popup to invisible, tiny and Default.
 */
using UnityEngine;

public class TrainHitDescription : MonoBehaviour 
{
	public UILabel propertyLabel;
	public UILabel pointsLabel;

	enum ETrainHitDescriptionState{
		Default,
		Popping,
		PoppingEnd,
		Staying,
		Disappearing,

	};
	ETrainHitDescriptionState state;

	// Use this for initialization
	void Start () 
	{
	}

	void OnEnable()
	{
		propertyLabel.color = new Color(1f, 1f, 1f, 0f);
		pointsLabel.color = new Color(1f, 1f, 1f, 0f);
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		state = ETrainHitDescriptionState.Default;
	}

	void OnDisable()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void Trigger(string property, string points)
	{
		// Detaching the pending callback stops the old chain from advancing on top of the new pop;
		// Default and Disappearing have no pending callback.
		switch(state)
		{
		case ETrainHitDescriptionState.Popping:				
			// Gets the tween on this object; the color tweens live on the labels' own objects.
			UITweener tween = gameObject.GetComponent<UITweener>();
			EventDelegate.Remove(tween.onFinished,OnPopFinished);	
			break;
			
		case ETrainHitDescriptionState.PoppingEnd:				
			UITweener tween2 = gameObject.GetComponent<UITweener>();
			EventDelegate.Remove(tween2.onFinished,OnPopEndFinished);			
			break;
		case ETrainHitDescriptionState.Staying:				
			UITweener tween3 = gameObject.GetComponent<UITweener>();
			EventDelegate.Remove(tween3.onFinished,OnStayFinished);			
			break;
		}

		propertyLabel.text = property;
		pointsLabel.text = points;

		float appearDuration = .15f;
		TweenColor.Begin(propertyLabel.gameObject,appearDuration, new Color(1f, 1f, 1f, 1f));
		TweenColor.Begin(pointsLabel.gameObject,appearDuration, new Color(1f, 1f, 1f, 1f));
		UITweener tween4 = TweenScale.Begin(this.gameObject,appearDuration, new Vector3(1.1f, 1.1f, 1f) );
		EventDelegate.Add(tween4.onFinished,OnPopFinished,true);

		state = ETrainHitDescriptionState.Popping;

	}

	public void OnPopFinished()
	{
		float popEndDuration = .1f;
		UITweener tween5 = TweenScale.Begin(this.gameObject,popEndDuration, new Vector3(1f, 1f, 1f) );
		EventDelegate.Add(tween5.onFinished,OnPopEndFinished,true);

		state = ETrainHitDescriptionState.PoppingEnd;
	}

	public void OnPopEndFinished()
	{
		float stayDuration = .5f;
		// Scaling from 1 to 1 changes nothing, so this tween acts as a 0.5 s timer.
		UITweener tween6 = TweenScale.Begin(this.gameObject,stayDuration, new Vector3(1f, 1f, 1f) );
		EventDelegate.Add(tween6.onFinished,OnStayFinished,true);
		
		state = ETrainHitDescriptionState.Staying;
	}

	public void OnStayFinished()
	{
		float disappearDuration = 0.5f;
		// The labels fade out in 0.45 s, slightly before the 0.5 s shrink ends.
		TweenColor.Begin(propertyLabel.gameObject,disappearDuration * 0.9f, new Color(1f, 1f, 1f, 0f));
		TweenColor.Begin(pointsLabel.gameObject,disappearDuration * 0.9f, new Color(1f, 1f, 1f, 0f));
		TweenScale.Begin(this.gameObject,disappearDuration, new Vector3(0.1f, 0.1f, 1f) );

		state = ETrainHitDescriptionState.Disappearing;
	}
}
