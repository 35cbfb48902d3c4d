/*
 * Shows which gesture triggers a power move. Each time the panel is enabled, it picks a hand icon
 * from the move's touch type, choosing the thumb or finger variant from a control setting, and
 * then sizes the sprite to its native size. Disable makes the panel unclickable and shows a
 * localized locked text.
 */
using UnityEngine;

public class TrainAssignedPanelMove : MonoBehaviour 
{
	public UISprite gestureSprite;

	public PlayerAttack.EPowerMoveTouchType touchType;



	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnEnable()
	{
		// Touch types not listed here leave the current sprite name unchanged.
		switch(touchType)
		{
		case PlayerAttack.EPowerMoveTouchType.DownDown:
			if(Tweakables.useThumbControls)
				gestureSprite.spriteName = "iconHandsThumbs_Down";
			else
				gestureSprite.spriteName = "iconHandsFingers_Down";
			break;
		case PlayerAttack.EPowerMoveTouchType.LeftRight:
			if(Tweakables.useThumbControls)
				gestureSprite.spriteName = "iconHandsThumbs_Out";
			else
				gestureSprite.spriteName = "iconHandsFingers_Left";
			break;
		case PlayerAttack.EPowerMoveTouchType.RightLeft:
			if(Tweakables.useThumbControls)
				gestureSprite.spriteName = "iconHandsThumbs_In";
			else
				gestureSprite.spriteName = "iconHandsFingers_Right";
			break;
		case PlayerAttack.EPowerMoveTouchType.UpUp:
			if(Tweakables.useThumbControls)
				gestureSprite.spriteName = "iconHandsThumbs_Up";
			else
				gestureSprite.spriteName = "iconHandsFingers_Up";
			break;
		}

		// Needed because the icons can differ in size.
		gestureSprite.MakePixelPerfect();
	}

	public void Disable()
	{
		// Takes the first BoxCollider found on this object or its children.
		BoxCollider collider = GetComponentInChildren<BoxCollider>();
		collider.enabled = false;

		UILabel label = GetComponentInChildren<UILabel>();
		label.text = Localization.Get("train_moves_panel_locked");
	}
}
