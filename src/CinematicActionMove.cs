using UnityEngine;

/// <summary>
/// Une action qui fait exécute un déplacement proprement.
/// </summary>
public class CinematicActionMove : CinematicActionDynamic {

	protected override void ExecuteAction(){
        // vectorParam is the target, and iTween moves in world space by default.
        iTween.MoveTo(gameObject, iTween.Hash("position", vectorParam, "easetype", easeType, "time",duration));
    }
}
