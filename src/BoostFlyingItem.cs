/*
 * Moves this object along a parabola from its local position to a target in 0.8 s and fades its
 * first child over the last 0.2 s. It then reports arrival to the MenuScene passed to GoTo and
 * destroys itself. GoTo must run before the first Update, since Update uses that manager once the
 * timer drops below zero.
 */
using UnityEngine;


public class BoostFlyingItem : MonoBehaviour {

	private Vector2 itemCelerity;
	private float travelDuration = 0.8f;
	private float g = -3924.0002f;
	private float timeLife;
	private bool disappearing;
	private bool arrived;
	private string itemName;
	private MenuScene manager;
	
	public void GoTo(Vector3 destination, string item, MenuScene _manager)
	{
		// Solves x = x0 + vx·T and y = y0 + vy·T + g·T²/2 for the start velocity. With T = 0.8 the
		// gravity term is about -1256, so a throw to the same height starts at vy ≈ 1570.
		itemCelerity = new Vector2((destination.x - this.transform.localPosition.x)/travelDuration, 
			(destination.y - this.transform.localPosition.y - travelDuration*travelDuration*g/2)/travelDuration);
		timeLife = travelDuration;
		itemName = item;
		this.manager = _manager;
	}
	
	void Update()
	{
		float deltaTime = Time.deltaTime;
		// calculate position
		this.transform.localPosition = new Vector3(this.transform.localPosition.x + itemCelerity.x * deltaTime, this.transform.localPosition.y + (itemCelerity.y*deltaTime + g*deltaTime*deltaTime/2), 0);
		// calculate new celerity
		itemCelerity = new Vector2(itemCelerity.x, itemCelerity.y + g * deltaTime);
		// calculate new time
		timeLife -= deltaTime;
		if (timeLife < 0)
        {
			arrived = true;
			manager.FlyingItemArrived(itemName);
			NGUITools.Destroy(gameObject);
		}
		else if (timeLife < 0.2f && !disappearing)
        {
			TweenColor.Begin(transform.GetChild(0).gameObject, 0.2f, new Color(1,1,1,0));
			disappearing = true;	
		}
	}
	
	void OnDisable()
	{
		// If the object is disabled before arriving, it still reports once. arrived stops the
		// destroy here or in Update from reporting a second time.
		if (arrived)
			return;
		arrived = true;
		manager.FlyingItemArrived(itemName);
		NGUITools.Destroy(gameObject);
	}
}
