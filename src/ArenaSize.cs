/*
 * Returns the background sprite's width, its bounds width times its local x scale, or 0 with a
 * logged warning when no sprite is assigned.
 */
using UnityEngine;

public class ArenaSize : MonoBehaviour {
	
	public tk2dSprite backgroundSprite;
	
	public float GetBackgroundWidth(){
		
		float width = 0;
		
		if(backgroundSprite){
			Bounds bounds =  backgroundSprite.GetBounds();
			width = bounds.size.x * backgroundSprite.transform.localScale.x;
		}
		else{
			Logger.LogWarning(Logger.Mask_Background, "backgroundSprite not set in "+this, gameObject);
		}
		return width;
	}
}
