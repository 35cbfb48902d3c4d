/*
 * Runs a particle aura that follows a locator on its parent pawn between "RescueStart" and
 * "RescueStop" sfx triggers. The start event replaces the default hand locator with the event's
 * locator, and Update moves the particles onto it each frame while they play.
 */
using UnityEngine;
using System;

public class RescueAuraParticles : MonoBehaviour 
{
	public Transform attachedTransform { get; set; }
	public ParticleSystem particles { get; set; }
	public Pawn pawnOwner { get; set; }
	
    void Start()
	{
        pawnOwner = transform.parent.GetComponent<Pawn>();
		
		attachedTransform = Helper.FindTransform(transform.parent, "LocFX_l_Hand");		
		transform.localPosition = Vector3.zero;

		particles = GetComponentInChildren<ParticleSystem>();
		
		particles.Stop();
		
		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
	}
	
	void OnDestroy()
    {
        GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
    }	
	
	void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei) {
        if (gameObject == pawnOwner.gameObject) {
			
			// A start while already playing, or a stop while idle, is ignored.
			if (!particles.isPlaying && aei.triggerName.Equals("RescueStart")) {
				attachedTransform = Helper.FindTransform(transform.parent, aei.locatorName);
				particles.Play();
			}
			else if ( particles.isPlaying && aei.triggerName.Equals("RescueStop") ) {
				particles.Stop();
			}
		}
	}
	
	void Update()
	{
		if ( particles.isPlaying ) {
			transform.position = attachedTransform.position;		
		}
	}
}
