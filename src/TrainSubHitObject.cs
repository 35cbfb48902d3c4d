/*
 * Shows a floating damage number. Init writes the value, fades the label from 1 to 0 and moves the
 * object to y 200 over 0.8 seconds, and clears available. When the move ends, OnTravelEnd hides
 * the label and sets available back to true.
 */
using UnityEngine;

public class TrainSubhitObject : MonoBehaviour
{
    float yOffset = 200f;
    float travelTime = 0.8f;
    public bool available = true;

	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

    public void Init(int damages)
    {
        UILabel label = GetComponentInChildren<UILabel>();
        label.text = damages.ToString();

        label.alpha = 1f;
        TweenAlpha.Begin(label.gameObject, travelTime, 0f);

        UITweener tweener = TweenPosition.Begin(gameObject, travelTime, new Vector3(gameObject.transform.localPosition.x, yOffset, 0));
        // Passing true registers the callback as one-shot, so calling Init again does not stack
        // callbacks.
        EventDelegate.Add(tweener.onFinished, OnTravelEnd, true);

        available = false;
    }

    void OnTravelEnd()
    {
        UILabel label = GetComponentInChildren<UILabel>();
        label.alpha = 0f;

        available = true;
    }
}
