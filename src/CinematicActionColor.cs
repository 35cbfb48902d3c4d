/*
 * Tweens a tk2d sprite's color from colorFrom to colorTo over the action's duration, with iTween
 * calling ColorUpdate for each interpolated value.
 */
using UnityEngine;

/// <summary>
/// Une action qui fait exécute un changement de couleur proprement.
/// </summary>
public class CinematicActionColor : CinematicAction {
	
	public tk2dSprite sprite { get; set; }
	
    public Color colorFrom = Color.white;
	public Color colorTo = Color.white;
    public iTween.EaseType easeType = iTween.EaseType.easeOutExpo;
	
	protected override void Start() {
        base.Start();
		
		sprite = GetComponent<tk2dSprite>();
    }
	
	protected override void ExecuteAction(){
		// Without a tk2dSprite on this object, executing the action does nothing.
		if(sprite){
			iTween.ValueTo(gameObject, iTween.Hash("from", colorFrom, "to", colorTo, "time",duration, "easetype", easeType, "onupdate", "ColorUpdate"));
		}
    }
	
	void ColorUpdate(Color newColor){
		sprite.color = newColor;
	}
}
