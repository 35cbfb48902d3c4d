using UnityEngine;
using System.Collections;

/// <summary>
/// Une action qui fait apparaitre un objet, l'attend pour quelques secondes puis le fait disparaitre.
/// </summary>
public class CinematicActionActive : CinematicAction {
	
	protected override void ExecuteAction(){
		SetAllChildCinematicActionActive(true);
        StartCoroutine(DisableDelayed(duration));
	}

    private IEnumerator DisableDelayed (float duration_) {
        yield return new WaitForSeconds(duration_);

		SetAllChildCinematicActionActive(false);
	}

	/// <summary>
	/// Toggles direct children only. If this object is deactivated early, the coroutine stops and
	/// the children stay on.
	/// </summary>
	void SetAllChildCinematicActionActive(bool active){
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(active);
        }
    }
}
