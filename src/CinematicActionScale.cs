using UnityEngine;

/// <summary>
/// Une action qui fait exécute un changement de taille proprement.
/// </summary>
public class CinematicActionScale : CinematicActionDynamic {

	protected override void ExecuteAction(){
        // vectorParam is the final scale, not a multiplier.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", vectorParam, "easetype", easeType, "time", duration));
    }
}
