/*
 * Shared target vector and easing for the move, rotate and scale actions.
 */
using UnityEngine;

public class CinematicActionDynamic : CinematicAction {
    public Vector3 vectorParam;
    public iTween.EaseType easeType = iTween.EaseType.easeOutExpo;
}
