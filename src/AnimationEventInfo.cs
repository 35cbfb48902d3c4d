using UnityEngine;

public class AnimationEventInfo : ScriptableObject
{

	public string clipName { get; set; }
	public string eventName { get; set; }
	public float time { get; set;}
	public string locatorName { get; set;}
	public string locatorNameBack {get;set;}
	public string triggerName { get; set; }
	public int damage { get; set; }
	public SoundManager.SoundEvent sound { get; set; }
	public float soundWoosh { get; set; }
	public int cameraShakeIndex {get; set;}
	
	/// <summary>
	/// Copies every stored property from aei. A property added to this class must also be added
	/// here, or copies will lose it.
	/// </summary>
	public void Copy(AnimationEventInfo aei)
	{
		clipName = aei.clipName;
		eventName = aei.eventName;
		time = aei.time;
		triggerName = aei.triggerName;
		locatorName = aei.locatorName;
		locatorNameBack = aei.locatorNameBack;
		damage = aei.damage;
		sound = aei.sound;
		soundWoosh = aei.soundWoosh;
		cameraShakeIndex = aei.cameraShakeIndex;
	}
	
	//Vérifie si au moins un des locator est lié à un endroit de l'arme ou non
	//Ia retourner vrai si l'un deux est lié à l'arme
	public bool LocatorIsWeapon()
	{
		// Both locator names must be non-null. The match is case-sensitive, so "weapon" in lower
		// case does not count.
		bool weaponTrigger = false;
		if(locatorName.Contains("Weapon") || locatorNameBack.Contains("Weapon"))
		{
			weaponTrigger = true;
		}
		return weaponTrigger;
		
	}
}
