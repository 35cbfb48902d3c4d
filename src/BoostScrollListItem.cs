/*
 * Adds a detail arrow to the purchase list item. The arrow turns to 90 degrees when the item opens
 * or is activated, and back to 180 when it closes or is unselected, tweened over the base
 * state-change duration.
 */
using UnityEngine;

public class BoostScrollListItem : PurchaseScrollViewItem
{
	public UISprite detailArrow;

	// Use this for initialization
	void Start ()
    {
    }
	
	#region item states
	override protected void Open()
    {
		base.Open();
		TweenRotation.Begin(detailArrow.gameObject, PurchaseScrollViewItem.stateChangeDuration, Quaternion.Euler(new Vector3(0, 0, 90)));
	}
	
	override protected void Close()
    {
		base.Close();
		TweenRotation.Begin(detailArrow.gameObject, PurchaseScrollViewItem.stateChangeDuration, Quaternion.Euler(new Vector3(0, 0, 180)));
	}
	
	override public void ActivateImmediatly()
    {
		base.ActivateImmediatly();
		// Set directly, without a tween, to match the immediate activation.
		detailArrow.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
	}
	
	override public void Unselect()
    {
		base.Unselect();
		TweenRotation.Begin(detailArrow.gameObject, PurchaseScrollViewItem.stateChangeDuration, Quaternion.Euler(new Vector3(0, 0, 180)));
	}
	#endregion	
}
