using UnityEngine;
using System.Collections;

/// <summary>
/// Une action qui fait apparaitre un objet, l'attend pour quelques secondes puis le fait disparaitre.
/// </summary>
public class CinematicActionVisible : CinematicAction {
	
	protected override void ExecuteAction(){
        // Needs a Renderer on this object. Only this renderer toggles, not the children's.
        renderer.enabled = true;
        StartCoroutine(LifeTime(duration));
	}

	IEnumerator LifeTime(float duration_){
        yield return new WaitForSeconds(duration_);

		renderer.enabled = false;
	}
}
