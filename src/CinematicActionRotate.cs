using UnityEngine;

/// <summary>
/// Une action qui fait exécute une rotation proprement.
/// </summary>
public class CinematicActionRotate : CinematicActionDynamic {

	protected override void ExecuteAction(){
        // vectorParam holds the target Euler angles, in degrees.
        iTween.RotateTo(gameObject, iTween.Hash("rotation", vectorParam, "easetype", easeType, "time",duration));
    }
}
