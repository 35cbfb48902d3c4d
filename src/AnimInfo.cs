/*
 * Pairs an animation clip name with a playback speed and a damage multiplier, which defaults to 0
 * when the caller omits it.
 */
using UnityEngine;

public class AnimInfo {

	public AnimInfo(string animClipName_, float speed_, float damageMultiplier_ = 0) {
		animClipName = animClipName_;
		speed = speed_;
		damageMultiplier = damageMultiplier_;
	}

	public string animClipName { get; set; }
	public float speed { get; set; }
	public float damageMultiplier {get; set;}
}
