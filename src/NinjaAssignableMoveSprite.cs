/*
 * A gesture slot button for one touch type that shows the gesture's sprite, tests drop points and
 * is enabled or disabled by the menu.
 */
using UnityEngine;

public class NinjaAssignableMoveSprite : MonoBehaviour {
	public PlayerAttack.EPowerMoveTouchType moveType;
	public UISprite gestureSprite;
	
	public GameObject selectArrow;
	
	private float dropScaleX = 220f;
	private float dropScaleY = 220f;
	
	private void Start() {
		gestureSprite.spriteName = Helper.GetGestureSpriteName(moveType);
		gestureSprite.MakePixelPerfect();
	}
	
	public bool Contains(Vector3 point) {
		// Sums local positions over three levels. A point counts if it is within 110 units on each
		// axis.
		Vector3 absolutePosition = transform.localPosition + transform.parent.localPosition + transform.parent.parent.localPosition;
		
		//Here we can't reliably use getInputRadiusInPixels, so we rely on the fixed values
		if(Mathf.Abs(point.x - absolutePosition.x) < dropScaleX / 2f && Mathf.Abs(point.y - absolutePosition.y) < dropScaleY / 2f) {
			return true;
		}

		return false;
	}
	
	public void Show() {
		GetComponent<UIButton>().isEnabled = true;
	}
	
	public void Hide() {
		GetComponent<UIButton>().isEnabled = false;
	}
}
