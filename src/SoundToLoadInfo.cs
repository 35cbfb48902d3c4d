/*
 * Describes one sound asset to fetch from an AssetBundle by name and how SoundManager should take
 * it: as an audio-source prefab tied to a SoundEvent, as a clip tied to a MenuSoundEvent, or as a
 * prefab instance. Each constructor first resets every field to Type.None and the Max or MaxCount
 * markers, then sets only the fields its kind needs.
 */
using UnityEngine;

public class SoundToLoadInfo 
{
	public enum Type
	{
		LoadAudioSource,
		LoadAudioClip,
		AssignInstance,
		None
	}
	string name;
	Type type;
	SoundManager.LoadingType loadingType;
	SoundManager.SoundEvent soundEvent;
	SoundManager.MenuSoundEvent menuSoundEvent;
	
	public SoundToLoadInfo(Type t, string n, SoundManager.LoadingType lt, SoundManager.SoundEvent se)
	{
		ResetVariables();
		name = n;
		type = t;
		loadingType = lt;
		soundEvent = se;
	}
	public SoundToLoadInfo(Type t, string n, SoundManager.LoadingType lt, SoundManager.MenuSoundEvent mse)
	{
		ResetVariables();
		name = n;
		type = t;
		loadingType = lt;
		menuSoundEvent = mse;
	}
	public SoundToLoadInfo(Type t, string n)
	{
		ResetVariables();
		name = n;
		type = t;
	}
	/// <summary>
	/// The Max and MaxCount values mark event and loading fields the chosen constructor didn't set.
	/// </summary>
	public void ResetVariables()
	{
		name = null;
		type = Type.None;
		loadingType = SoundManager.LoadingType.Max;
		soundEvent = SoundManager.SoundEvent.MaxCount;
		menuSoundEvent = SoundManager.MenuSoundEvent.MaxCount;
	}
	
	/// <summary>
	/// A name missing from the bundle logs an error and loads nothing; Type.None matches no branch
	/// and also loads nothing.
	/// </summary>
	public void Load(AssetBundle assetBundle)
	{
		Logger.Log(Logger.Mask_Sound, "SoundToLoadInfo.Load() " + name);
		
		if(assetBundle.Contains(name))
		{
			if(type == Type.LoadAudioSource)
			{
	            GameObject ao = assetBundle.Load(name) as GameObject;
				if(ao != null)
				{
					Logger.Log(Logger.Mask_Sound, "SoundToLoadInfo.Load() Type.LoadAudioSource " + name + " from asset bundle");
		            SoundManager.Instance.LoadAudioSource(soundEvent, ao, loadingType, false);
				}
			}
			else if(type == Type.LoadAudioClip)
			{
	            AudioClip ac = assetBundle.Load(name) as AudioClip;
				Logger.Log(Logger.Mask_Sound, "SoundToLoadInfo.Load() Type.LoadAudioClip " + name + " from asset bundle");
	            SoundManager.Instance.LoadAudioClip(menuSoundEvent, ac, loadingType, false);
			}
			else if(type == Type.AssignInstance)
			{
				//Should be only prefabs to load
				GameObject ao = assetBundle.Load(name) as GameObject;
				// Assets that are not GameObjects are skipped without logging.
				if(ao)
				{
					Logger.Log(Logger.Mask_Sound, "SoundToLoadInfo.Load() Type.AssignInstance " + name + " from asset bundle");
					SoundManager.Instance.LoadAudioInstance(ao, false);
				}
			}
		}
		else
		{
			Logger.LogError(Logger.Mask_Sound, "SoundToLoadInfo.Load() assetBundle doesn't contain: " + name);
		}
	}
}
