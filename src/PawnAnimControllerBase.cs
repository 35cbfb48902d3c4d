/*
 * Drives a pawn's legacy Animation component, and optionally a weapon Animation kept in step with
 * it, from the state-to-clip lists held by GameParameters. When a mesh-attached event names this
 * object, the controller takes the child Animation, lets a subclass add clips through
 * LoadAnimations, and attaches the configured and facial animation events to those clips. PlayAnim
 * plays the first clip of a state and queues the rest. Update then calls OnAnimEnd once nothing is
 * playing (by default back to idle) and applies any speed multiplier stored earlier by
 * SetAnimationSpeed. PlayAnim, Update and the loaders all read animationComponent, which is only
 * assigned in OnPawnMeshAttached or through its public setter.
 */
using System.Collections.Generic;
using UnityEngine;

public class PawnAnimControllerBase : MonoBehaviour 
{
	#region Vars
	/// <summary>
	/// When true, the first clip of a state is cross-faded over fadeLength seconds and later clips
	/// use CrossFadeQueued; otherwise Play and PlayQueued are used.
	/// </summary>
	public bool crossFade = false;
	public float fadeLength;
	
	// can be setup at creation by pawn, and than at runtime by controller, and then _back_ to controller at reset
	public Pawn pawnModel { get; set; }
	public Animation animationComponent { get; set; }
	/// <summary>
	/// Optional; when set, each pawn clip played is mirrored by the weapon clip named by
	/// GetWeaponClipNameFromPawnClipName, with the same speed.
	/// </summary>
	public Animation weaponAnimationComponent { get; set; }
	
	// can be speed up at slow motion points
	public Dictionary<AnimationState, float> animSpeedBackup { get; set; }
	/// <summary>
	/// -1 means no pending change; any value of 0 or more is applied once by the next Update and
	/// then reset to -1.
	/// </summary>
	public float desiredAnimationSpeed { get; set; }
	
	// resettable
	public List<AnimInfo> playingAnimList { get; set; }
	/// <summary>
	/// Set in Start; ResetVariables does nothing before that.
	/// </summary>
	public bool initialized { get; set; }
	
	// cache dictionaries
	public Dictionary<Pawn.AttackInput, List<float>> timeToHitDictionary { get; set; }
	public Dictionary<Pawn.AttackInput, List<float>> timeLastHitDictionary { get; set; }
	public Dictionary<Pawn.AttackInput, List<float>> timeToTeamComboSlowMotionDictionary { get; set; }
	public Dictionary<Pawn.AttackInput, List<float>> teamComboSlowMotionDictionary { get; set; }

	// pawn settings
	public WeaponAttachement weaponAttachement { get; set; }
	
	/// <summary>
	/// Folder names are appended to animationFolder, e.g. animationFolder + "/Basics".
	/// </summary>
	private static string basicsAnimFolder = "Basics";
	private static string powerMovesAnimFolder = "PowerMoves";
	private static string teamComboAnimFolder = "TeamCombo";
	private static string characterPath = "Artworks/Character";

	/// <summary>
	/// Subfolders loaded in full for the pawn, so LoadWeaponAnims can load the same subfolders
	/// under the weapon path.
	/// </summary>
	private List<string> animFoldersToLoad;
	/// <summary>
	/// Folder and clip of each clip loaded one by one in LoadAnimFromAnimInfo, replayed for the
	/// weapon by LoadWeaponAnims.
	/// </summary>
	private List<LoadedAnimInfo> specificAnimsToLoad;
	#endregion

	#region Init
	protected virtual void Awake()
	{
		pawnModel = GetComponent<Pawn>();
		animSpeedBackup = new Dictionary<AnimationState, float>();
		desiredAnimationSpeed = -1f;
		playingAnimList = new List<AnimInfo>();
		animFoldersToLoad = new List<string>();
		specificAnimsToLoad = new List<LoadedAnimInfo>();

		// The event is static and raised for any pawn, so every controller hears every attach;
		// OnDestroy removes this handler again.
		GameEventManager.OnPawnMeshAttached += OnPawnMeshAttached;	
	}
	
	protected virtual void Start () 
	{
		initialized = true;
		// Relies on animationComponent already being assigned, since PlayAnim indexes it.
		PlayIdleAnim();
	}
	
	#endregion
 	#region Fwk
	// Called when we attached a new mesh into the frame 
	protected virtual void OnPawnMeshAttached(GameObject pawnGameObject)
	{
		// Filters the broadcast down to this pawn's own object.
		if(gameObject == pawnGameObject)
		{
			// Must be assigned before LoadAnimations, because the loaders add clips to this
			// component.
			animationComponent = GetComponentInChildren<Animation>();
			LoadAnimations();

			SkinnedMeshRenderer skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
			if(skinnedMeshRenderer != null)
			{
				LoadAnimationEvents(pawnModel.pawnType);
			}
		}
	}

	protected virtual void LoadAnimations()
	{

	}

	public virtual bool ShouldLoadInGameSfx()
	{
		return true;
	}

	/// <summary>
	/// Requires a subclass override of meshAnimEvents that returns a list, since Contains and Add
	/// are called on it. The mesh type is recorded only after both the configured and the facial
	/// events are added, so a later mesh of the same type skips both.
	/// </summary>
	private void LoadAnimationEvents(string meshType)
	{
		// avoid loading Animation event for the same mesh twice
		if(!meshAnimEvents().Contains(meshType))
		{
			List<AnimationEventInfo> animationEventInfoList;
			if(GameParameters.GetInstance().animationEventDictionary.TryGetValue(meshType, out animationEventInfoList))
			{
				foreach(AnimationEventInfo animationEventInfo in animationEventInfoList)
				{
					AddAnimationEvent(animationEventInfo);
				}
			}
			
			// Runs even when the dictionary has no entry for this mesh type.
			LoadFacialAnimationsEvents(meshType);
			
			meshAnimEvents().Add(meshType);
		}
	}

	/// <summary>
	/// Each TextAsset named after a clip holds lines of the form "frame locator"; the frame is
	/// turned into seconds with the clip frame rate, e.g. frame 45 at 30 fps gives 1.5 s. Lines
	/// that do not split into exactly two space-separated parts are skipped, and int.Parse throws
	/// on a non-numeric frame.
	/// </summary>
	private void LoadFacialAnimationsEvents(string meshType)
	{
		
		// Load Facial anim if any
		PawnSetup pawnSetup = GetComponent<PawnSetup>();
		if(pawnSetup && !string.IsNullOrEmpty(pawnSetup.facialAnimationFolder))
		{
			Object[] textAssets = Resources.LoadAll(pawnSetup.facialAnimationFolder, typeof(TextAsset));
			foreach(TextAsset textAsset in textAssets)
			{
				string clipName = textAsset.name;
				AnimationState animState = animationComponent[clipName];
				if(animState != null)
				{
					string text = textAsset.text;
					string[] lines = text.Split('\n');
					foreach(string line in lines)
					{
						string[] parts = line.Split(' ');
						if(parts.Length == 2)
						{
							int framenumber = int.Parse(parts[0]);
							// int divided by float, so the result is a fractional time in seconds.
							float time = framenumber / animState.clip.frameRate;
							string locatorName = parts[1];
							AnimationEventInfo facialAnimEventInfo = ScriptableObject.CreateInstance<AnimationEventInfo>();
							facialAnimEventInfo.clipName = clipName;
							// The event name becomes the function name in AddAnimationEvent, so
							// FacialChange is the method called on playback.
							facialAnimEventInfo.eventName = "FacialChange";
							facialAnimEventInfo.time = time;
							facialAnimEventInfo.locatorName = locatorName;
							facialAnimEventInfo.triggerName = string.Empty;
							facialAnimEventInfo.damage = 0;
							facialAnimEventInfo.sound = SoundManager.SoundEvent.MaxCount;
							facialAnimEventInfo.cameraShakeIndex = -1;
							AddAnimationEvent(facialAnimEventInfo);
						}
					}
				}
				else
				{
					Debug.LogWarning("Can't add facial animation events for " + clipName + " because it can't be found");
				}
			}
		}
	}

	/// <summary>
	/// Base returns null; subclasses supply the list of mesh types whose events are already added.
	/// </summary>
	protected virtual List<string> meshAnimEvents()
	{
		return null;
	}

	/// <summary>
	/// The event calls a method named eventName on the object that plays the clip, with the info
	/// object passed along in objectReferenceParameter. An info whose clip is not on
	/// animationComponent is dropped silently.
	/// </summary>
	public void AddAnimationEvent(AnimationEventInfo animationEventInfo)
	{
		AnimationEvent animationEvent = new AnimationEvent();
		animationEvent.stringParameter = animationEventInfo.clipName;
		animationEvent.functionName = animationEventInfo.eventName;
		animationEvent.time = animationEventInfo.time;
		animationEvent.objectReferenceParameter = animationEventInfo;

		AnimationState animationState = animationComponent[animationEventInfo.clipName];
		if(animationState)
		{
			animationState.clip.AddEvent(animationEvent);
		}
	}
	
	protected virtual void OnDestroy()
	{
		// Without this, the static event would keep calling a destroyed controller.
		GameEventManager.OnPawnMeshAttached -= OnPawnMeshAttached;
	}
	
	// Pawn controller calls reset
	public virtual void ResetVariables()
	{
		// Clears any pending speed change, but leaves speeds already applied and kept in
		// animSpeedBackup.
		if(initialized)
		{
			desiredAnimationSpeed = -1f;
			PlayIdleAnim();
		}
	}

	#endregion

	#region Update
	protected virtual void Update()
	{
		// The end check runs before the pending speed is applied, so a speed set this frame also
		// reaches the idle clip started by OnAnimEnd.
		UpdateProcessOnAnimEnd();

		if(desiredAnimationSpeed >= 0f)
		{
			ProcessSetAnimationSpeed(desiredAnimationSpeed);
			desiredAnimationSpeed = -1f;
		}
	}

	protected virtual void UpdateProcessOnAnimEnd()
	{
		// While time scale is zero no end is detected, so a paused pawn is not sent back to idle.
		// Once the last queued clip stops, isPlaying is false and OnAnimEnd fires on that frame.
		if(Time.timeScale != 0f && animationComponent.isPlaying == false)
		{
			OnAnimEnd();
		}
	}

	#endregion
	#region AnimEvent
	/// <summary>
	/// Empty hook, called through the animation event named Hit; subclasses react to hits here.
	/// </summary>
	public virtual void OnAnimEventHit(AnimationEventInfo animationEventInfo)
	{
	}

	public virtual void OnAnimEventCharging(AnimationEventInfo animationEventInfo)
	{
	}

	/// <summary>
	/// Forwards a throw to the PawnControllerBase on this object, but only when the event's clip is
	/// still playing and its trigger name resolves to a TriggerInfo.
	/// </summary>
	public virtual void OnAnimEventThrow(AnimationEventInfo animationEventInfo)
	{
		TriggerInfo triggerInfo;
		AnimInfo animInfo;
		if(ValidateAnimEvent(animationEventInfo, out triggerInfo, out animInfo) && triggerInfo != null)
		{
			PawnControllerBase pawnController = GetComponent<PawnControllerBase>();
			pawnController.OnAnimThrow(triggerInfo, animInfo, animationEventInfo);
		}
	}

	/// <summary>
	/// Returns true only when the event's clip is playing on animationComponent. triggerInfo may
	/// still be null, and animInfo stays null when the clip is not in playingAnimList.
	/// </summary>
	public bool ValidateAnimEvent(AnimationEventInfo animationEventInfo, out TriggerInfo triggerInfo, out AnimInfo animInfo)
	{
		bool valid = false;
		triggerInfo = null;
		animInfo = null;
		
		string clipName = animationEventInfo.clipName;
		if(animationComponent.IsPlaying(clipName))
		{
			valid = true;
			
			// Hack for turtle power which has turtle specific triggerInfo. Have to do it because turtle power went really far with anim tweaking
			if(FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.PostTeamCombo)
			{
				// Rewrites the name stored on the event info itself. Rewritten names still contain
				// the searched text, so each later event is renamed again from the current count,
				// e.g. 3 turtles gives "_3t". Any count other than 2 or 3 gives "_4t".
				if(animationEventInfo.triggerName.Contains("hit_post_turtle_power"))
				{
					int turtleCount = TeamComboManager.GetInstance().turtleCount;
					if(turtleCount == 2)
					{
						animationEventInfo.triggerName = "hit_post_turtle_power_2t";
					}
					else if(turtleCount == 3)
					{
						animationEventInfo.triggerName = "hit_post_turtle_power_3t";
					}
					else
					{
						animationEventInfo.triggerName = "hit_post_turtle_power_4t";
					}
				}
			}
			
			triggerInfo = GameParameters.GetInstance().GetTriggerInfo(animationEventInfo.triggerName);
			
			for(int i=0; i < playingAnimList.Count; ++i)
			{
				AnimInfo animInfoTmp = playingAnimList[i];
				// The first entry with a matching clip name wins.
				if(animInfoTmp.animClipName == animationEventInfo.clipName)
				{
					animInfo = animInfoTmp;
					break;
				}
			}
		}
		return valid;
	}
	#endregion
	#region AnimInterface
	//---------------------------------------------------
	// PLAY ANIM
	public virtual void PlayAnim(Pawn.PawnState pawnState)
	{
		//the out call fills the list of anims to Play with the default list of the pawnState
		List<AnimInfo> animList;
		// A missing list leaves animList null. The error is logged and an empty list is used
		// instead.
		GetAnimListForState(pawnState, out animList);
		if(animList == null)
		{
			Debug.LogError(pawnModel.ToString() + " no anims found for pawnState " + Pawn.GetPawnStateString(pawnState));
			animList = new List<AnimInfo>();
		}
		playingAnimList = animList;

		float dynamicAnimSpeed = 1f;
		// Only player pawns are sped up, and only while a super move is in its Execution phase;
		// e.g. a clip speed of 1.2 is multiplied by the modifier.
		if(!pawnModel.isEnemy && FightManager.GetInstance() != null && FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution)
		{
			dynamicAnimSpeed = Tweakables.superMoveSpeedModifier;
		}

		int count = 0;
		for(int i=0; i<playingAnimList.Count; ++i)
		{
			AnimInfo animInfo = playingAnimList[i];
			// count is i + 1, so index 0 is played at once and every later entry is queued behind
			// it.
			count++;

			// The indexer gives null for a clip that was never added, which leads to the warning
			// below.
			AnimationState animationState = animationComponent[animInfo.animClipName];
			string weaponClipName = null;
			AnimationState weaponAnimationState = null;
			if(weaponAnimationComponent)
			{
				weaponClipName = GetWeaponClipNameFromPawnClipName(animInfo.animClipName);
				weaponAnimationState = weaponAnimationComponent[weaponClipName];
				if(weaponAnimationState == null)
				{
					Logger.LogWarning(Logger.Mask_Pawn, pawnModel.pawnName + " weapon missing anim " + weaponClipName, gameObject);
				}
			}

			if(animationState)
			{
				float animSpeed = animInfo.speed * dynamicAnimSpeed;
				if(count == 1)	// The first animation we play -> Play it
				{
					// The speed is set on the state before Play, so the clip starts at the scaled
					// rate.
					animationComponent[animInfo.animClipName].speed = animSpeed;
					if(weaponAnimationState != null)
					{
						weaponAnimationComponent[weaponClipName].speed = animSpeed;
					}
					
					if(animationComponent.IsPlaying(animInfo.animClipName))	// If the animation is already playing -> Rewind & play it from beginning
					{
						animationComponent.Rewind(animInfo.animClipName);
						animationComponent.Play(animInfo.animClipName);
						if(weaponAnimationState != null)
						{
							weaponAnimationComponent.Rewind(weaponClipName);
							weaponAnimationComponent.Play(weaponClipName);
						}
					}
					else if(crossFade)
					{
						// The weapon cross-fades with the same length so both stay in sync.
						animationComponent.CrossFade(animInfo.animClipName, fadeLength);
						if(weaponAnimationState != null)
						{
							weaponAnimationComponent.CrossFade(weaponClipName, fadeLength);
						}
					}
					else
					{
						animationComponent.Play(animInfo.animClipName);
						if(weaponAnimationState != null)
						{
							weaponAnimationComponent.Play(weaponClipName);
						}
					}
				}
				else
				{
					if(crossFade)
					{
						// Queued calls return a separate state instance for the queued copy, so
						// the speed is set on that returned state and not through the indexer.
						animationState = animationComponent.CrossFadeQueued(animInfo.animClipName, fadeLength);
						if(weaponAnimationState != null)
						{
							weaponAnimationState = weaponAnimationComponent.CrossFadeQueued(weaponClipName, fadeLength);
						}
					}
					else
					{
						animationState = animationComponent.PlayQueued(animInfo.animClipName);
						if(weaponAnimationState != null)
						{
							weaponAnimationState = weaponAnimationComponent.PlayQueued(weaponClipName);
						}
					}

					animationState.speed = animSpeed;
					if(weaponAnimationState != null)
					{
						weaponAnimationState.speed = animSpeed;
					}
				}
			}
			else
			{
				Debug.LogWarning("no AnimState " + animInfo.animClipName + " for pawn " + pawnModel.pawnName);
			}
		}

		// The state is recorded even when some or all of its clips were missing.
		pawnModel.pawnState = pawnState;
	}
	
	public virtual void PlayIdleAnim()
	{
		PlayAnim(Pawn.PawnState.Idle);
	}
	
	public virtual void PlayIdleMenuAnim()
	{
		PlayAnim(Pawn.PawnState.IdleMenu);
	}
	
	/// <summary>
	/// Attacks look up the list by the attack's animIdUsed; every other state looks it up by the
	/// state itself.
	/// </summary>
	public virtual void GetAnimListForState(Pawn.PawnState pawnState, out List<AnimInfo> animList)
	{
		if(pawnState == Pawn.PawnState.Attack)
		{
			GameParameters.GetInstance().GetAnimNameList( pawnModel.pawnName, pawnModel.attackInfo.animIdUsed, out animList );
		}
		else
		{
			GameParameters.GetInstance().GetAnimNameList( pawnModel.pawnName, pawnState, out animList );
		}
	}

	//---------------------------------------------------
	// ANIM END
	public virtual void OnAnimEnd()
	{
		// Kept separate from OnAnimEndNextAnim so subclasses can override either the end handling
		// or only the choice of what plays next.
		OnAnimEndNextAnim();
	}

	public virtual void OnAnimEndNextAnim()
	{
		PlayIdleAnim();
	}
	//---------------------------------------------------
	// SPEED
	public void SetAnimationSpeed(float multiplier)
	{
		if(gameObject.activeSelf)
		{
			desiredAnimationSpeed = multiplier;
		}
	}
	
	/// <summary>
	/// The earlier backup is restored first so multipliers do not compound, and so Add does not
	/// meet duplicate keys. Example: speed 1, then ×0.5 gives 0.5, then ×2 restores 1 and gives 2,
	/// not 1.
	/// </summary>
	private void ProcessSetAnimationSpeed(float multiplier)
	{
		if(animSpeedBackup.Count > 0)
		{
			ResetAnimationToDefaultSpeed(false);
		}

		foreach(AnimationState animationState in animationComponent.animation)
		{
			animSpeedBackup.Add(animationState, animationState.speed);
			// The original speed is kept in animSpeedBackup so ResetAnimationToDefaultSpeed can
			// put it back.
			animationState.speed *= multiplier;
		}
		if(weaponAnimationComponent != null)
		{
			foreach(AnimationState animationState in weaponAnimationComponent.animation)
			{
				animSpeedBackup.Add(animationState, animationState.speed);
				animationState.speed *= multiplier;
			}
		}
	}
	
	/// <summary>
	/// Restores each backed-up speed. The internal call passes false so the pending
	/// desiredAnimationSpeed survives.
	/// </summary>
	public void ResetAnimationToDefaultSpeed(bool updateDesiredAnimationSpeedValue = true)
	{
		foreach(AnimationState animationState in animSpeedBackup.Keys)
		{
			float defaultSpeed;
			if(animSpeedBackup.TryGetValue(animationState, out defaultSpeed))
			{
				animationState.speed = defaultSpeed;
			}
		}
		animSpeedBackup.Clear();
	
		if(updateDesiredAnimationSpeedValue)
		{
			desiredAnimationSpeed = -1f;
		}
	}
	#endregion
	#region GetInfo
	/// <summary>
	/// Time from the start of the animId sequence to its first Hit event.
	/// </summary>
	public float GetTimeToHitForAnimId(string animId)
	{
		float airTime;
		return GetTimeToEventForAnimId(animId, "Hit", false, out airTime);
	}
	
	public float GetTimeToLastHitForAnimId(string animId)
	{
		float airTime;
		return GetTimeToEventForAnimId(animId, "Hit", true, out airTime);
	}

	public float GetTimeToTeamComboSlowMotionForAnimId(string animId, out float soundWoosh)
	{
		return GetTimeToEventForAnimId(animId, "TeamComboSlowMotion", false, out soundWoosh);
	}

	/// <summary>
	/// Adds up the scaled lengths of the clips before the event's clip, then adds the event time
	/// divided by that clip's speed. Example: clip A 2 s at speed 2, then clip B with the event at
	/// 0.6 s at speed 1, gives 1 + 0.6 = 1.6 s. Returns 0 for an empty id, a missing list, or no
	/// matching event.
	/// </summary>
	public float GetTimeToEventForAnimId(string animId, string eventName, bool checkForLast, out float soundWoosh)
	{
		float timeToHit = 0f;
		float duration = 0f;
		soundWoosh = 0.0f;

		if(!string.IsNullOrEmpty(animId))
		{
			List<AnimInfo> animNameList;
			GameParameters.GetInstance().GetAnimNameList( pawnModel.pawnName, animId, out animNameList );
			if(animNameList != null)
			{
				foreach( AnimInfo animInfo in animNameList )
				{
					float speed = animInfo.speed;
					AnimationState animationState = animationComponent[animInfo.animClipName];
					if(animationState)
					{
						List<AnimationEventInfo> animationClipInfoList = null;
						GetAnimationInfoList(pawnModel.pawnType, animInfo.animClipName, out animationClipInfoList);
						if(animationClipInfoList != null)
						{
							foreach(AnimationEventInfo animationClipInfo in animationClipInfoList)
							{
								if(animationClipInfo != null && string.Equals(animationClipInfo.eventName, eventName))
								{
									timeToHit = duration + animationClipInfo.time/speed;
									soundWoosh = animationClipInfo.soundWoosh;
									
									// With checkForLast false this break only ends the scan of the
									// current clip; a matching event in a later clip still
									// overwrites the result. With true, the last matching event in
									// the sequence wins.
									if(!checkForLast)
									{
										break;
									}
								}
							}
						}
						// Missing clips are only logged and add no duration.
						duration += animationState.length/speed;
					}
					else
					{
						Debug.LogWarning("Animation " + animInfo.animClipName + " doesn't exist. Used for animId " + animId);
					}
				}
			}
		}

		return timeToHit;
	}
	
	/// <summary>
	/// Sum of each clip's length divided by its speed. The list for animId must exist, since it is
	/// enumerated without a null check.
	/// </summary>
	public float GetAnimationSequenceDuration(string animId)
	{
		float duration = 0;
		List<AnimInfo> animNameList;
		GameParameters.GetInstance().GetAnimNameList( pawnModel.pawnName, animId, out animNameList );
		foreach( AnimInfo animInfo in animNameList )
		{
			float speed = animInfo.speed;
			AnimationState animationState = animationComponent[animInfo.animClipName];
			if(animationState)
			{
				duration += animationState.length/speed;
			}
			else
			{
				Debug.LogWarning("Animation " + animInfo.animClipName + " doesn't exist. Used for animId " + animId);
			}
		}
		return duration;
	}

	/// <summary>
	/// Returns the first event info for the clip under that mesh type, or null.
	/// </summary>
	public AnimationEventInfo GetAnimationInfo(string meshType, string clipName)
	{
		AnimationEventInfo animationEventInfo = null;
		List<AnimationEventInfo> animInfoList;
		if(GameParameters.GetInstance().animationEventDictionary.TryGetValue(meshType, out animInfoList))
		{
			foreach(AnimationEventInfo ai in animInfoList)
			{
				if(clipName == ai.clipName)
				{
					animationEventInfo = ai;
					break;
				}
			}
		}
		
		return animationEventInfo;
	}

	public void GetAnimationInfoList(string meshType, string clipName, out List<AnimationEventInfo> resultList)
	{
		// Always gives a list, empty when nothing matches.
		resultList = new List<AnimationEventInfo>();
		List<AnimationEventInfo> animInfoList;
		if(GameParameters.GetInstance().animationEventDictionary.TryGetValue(meshType, out animInfoList))
		{
			foreach(AnimationEventInfo animInfo in animInfoList)
			{
				if(clipName == animInfo.clipName)
				{
					resultList.Add(animInfo);
				}
			}
		}
	}
	#endregion
	#region LoadAnim
	private string GetCharacterAnimFolder(Pawn pawn_)
	{
		// E.g. a pawn named X gives "Artworks/Character/X/X_Anims".
		return characterPath + "/" + pawn_.pawnName + "/" + pawn_.pawnName + "_Anims";
	}
	
	protected void AddAllCharacterAnims(bool includePowerMoves)
	{
		// Folder names are recorded so LoadWeaponAnims can load the same subfolders for the
		// weapon.
		animFoldersToLoad.Add(basicsAnimFolder);
		AddAllAnimsFromFolder(animationFolder + "/" + basicsAnimFolder);
		
		if(includePowerMoves)
		{
			animFoldersToLoad.Add(powerMovesAnimFolder);
			AddAllAnimsFromFolder(animationFolder + "/" + powerMovesAnimFolder);
		}
	}
	
	protected void AddAllAnimsFromFolder(string folderPath)
	{
		AddAllAnimsFromFolder(folderPath, animationComponent);
	}
	
	/// <summary>
	/// Loads every Animation resource under folderPath and adds its clip under the clip's own name.
	/// Does nothing for an empty path or a missing component.
	/// </summary>
	protected void AddAllAnimsFromFolder(string folderPath, Animation animComponent)
	{
		if(!string.IsNullOrEmpty(folderPath) && animComponent)
		{
			Object[] animations = Resources.LoadAll(folderPath, typeof(Animation));
			for(int i=0; i<animations.Length; ++i)
			{
				Animation animation = (Animation)animations[i];
				if(animation.clip)
				{
					animComponent.AddClip(animation.clip, animation.clip.name);
				}
				else
				{
					Debug.LogWarning(animation.ToString() + "doesn't have animation clip");
				}
			}
		}
	}
	
	protected void AddAssignedPowerMoveAnims()
	{
		AddPowerMoveAnim(pawnModel, Pawn.AttackInput.PowerMoveA1);
		AddPowerMoveAnim(pawnModel, Pawn.AttackInput.PowerMoveA2);
		AddPowerMoveAnim(pawnModel, Pawn.AttackInput.PowerMoveB1);
		AddPowerMoveAnim(pawnModel, Pawn.AttackInput.PowerMoveB2);
	}
	
	private void AddPowerMoveAnim(Pawn pawn_, Pawn.AttackInput attackInput)
	{
		AddAnimForInput(pawn_, attackInput, powerMovesAnimFolder);
	}

	protected void AddTeamComboAnims()
	{
		AddTeamComboAnim(pawnModel, Pawn.AttackInput.TeamCombo);
	}
	
	private void AddTeamComboAnim(Pawn pawn_, Pawn.AttackInput attackInput)
	{
		// Only an index above 0 selects the team-combo-specific id list; otherwise the generic
		// list is used after a warning.
		if(PawnManager.GetInstance().teamComboIndex > 0)
		{
			AddAnimForInput(pawn_, attackInput, teamComboAnimFolder, PawnManager.GetInstance().teamComboIndex);
		}
		else
		{
			Debug.LogWarning("PawnManager.GetInstance().teamComboIndex NOT VALID");
			AddAnimForInput(pawn_, attackInput, teamComboAnimFolder);
		}
	}
	
	private void AddAnimForInput(Pawn pawn_, Pawn.AttackInput attackInput, string folderName, int teamComboIndex = -1)
	{
		AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput( pawn_.pawnName, attackInput );
		if(attackInfo != null)
		{
			List<string> animIdList = null;
			// The default of -1 picks the generic animation id list.
			if(teamComboIndex > 0)
			{
				attackInfo.GetAnimIdListForTeamComboIndex(out animIdList, teamComboIndex);
			}
			else
			{
				attackInfo.GetAnimIdList(out animIdList);
			}
			
			foreach(string animId_ in animIdList)
			{
				if(!string.IsNullOrEmpty(animId_))
				{
					List<AnimInfo> animList;
					GameParameters.GetInstance().GetAnimNameList(pawn_.pawnName, animId_, out animList);
					if(animList != null)
					{
						foreach(AnimInfo ap in animList)
						{
							LoadAnimFromAnimInfo(ap, folderName);
						}
					}
				}
			}
		}
	}	
	
	protected void AddAnimForState(Pawn.PawnState pawnState_)
	{
		// State clips are always loaded from the Basics folder.
		string folderName = basicsAnimFolder;
		
		List<AnimInfo> animList = null;
		GetAnimListForState(pawnState_, out animList);
		if(animList != null)
		{
			foreach(AnimInfo ap in animList)
			{
				LoadAnimFromAnimInfo(ap, folderName);
			}
		}
		else
		{
			Logger.LogError(Logger.Mask_Pawn, pawnModel + " can't find anim list for pawnState " + Pawn.GetPawnStateString(pawnState_), gameObject);
		}
	}
		
	private void LoadAnimFromAnimInfo(AnimInfo ap, string folderName)
	{
		// Clips already on the component are skipped and are not recorded for the weapon.
		AnimationState animState = animationComponent[ap.animClipName];
		if(animState == null)
		{
			// E.g. folder "F", Basics, model "M" and clip "run" give "F/Basics/M@run".
			string path = animationFolder + "/" + folderName + "/" + animationModel + "@" + ap.animClipName;
			Animation animComponent = (Animation)Resources.Load(path, typeof(Animation));
	    	if(animComponent)
			{
				specificAnimsToLoad.Add(new LoadedAnimInfo(folderName, ap.animClipName));
				animationComponent.AddClip(animComponent.clip, animComponent.clip.name);
			}
			else
			{
				Debug.LogWarning("Error loading animation at " + path);
			}
		}
	}
	#endregion
	#region PawnSetup
	// getter for pawnSetup
	public string animationFolder
	{
		get
		{
			// Empty when there is no PawnSetup, which makes the load paths start with "/".
			string animationFolder = string.Empty;
			PawnSetup pawnSetup = GetComponent<PawnSetup>();
			if(pawnSetup)
			{
				animationFolder = pawnSetup.animationFolder;
			}
			return animationFolder;
		}
	}
	public string animationModel
	{
		get
		{
			string animationModel = string.Empty;
			PawnSetup pawnSetup = GetComponent<PawnSetup>();
			if(pawnSetup)
			{
				animationModel = pawnSetup.animationModel;
			}
			return animationModel;
		}
	}
	#endregion
	#region Weapon
	// getter for weapon
	public string weaponAnimationFolder
	{
		get
		{
			return WeaponAttachement.weaponPath + weaponAnimModel + "/_Anims";
		}
	}
	public string weaponName
	{
		get
		{
			// Requires weaponAttachement to be set.
			return weaponAttachement.weaponName;
		}
	}

	public string weaponAnimModel
	{
		get
		{
			return weaponAttachement.weaponAnimModel;
		}
	}
	
	public string GetWeaponClipNameFromPawnClipName(string pawnClipName)
	{
		// Keeps the part from "=" onward, e.g. model "W" and pawn clip "atk=2" give "W=2"; with no
		// "=" the name is just "W".
		string weaponClipName = weaponAnimModel;
		
		// split the pawn clip name to get peak name at the end
		int posPeak = pawnClipName.IndexOf("=");
		
		if(posPeak >= 0)
		{
			string peak = pawnClipName.Substring(posPeak);
			weaponClipName += peak;
		}
		
		return weaponClipName;
	}
	
	/// <summary>
	/// Full folders go into the given component, but single clips go into weaponAnimationComponent
	/// and only when it is set. The final PlayIdleAnim restarts idle so the pawn and the newly
	/// loaded weapon clips begin together.
	/// </summary>
	public void LoadWeaponAnims(Animation animComponent)
	{
		foreach(string animFolderToLoad in animFoldersToLoad)
		{
			string path = weaponAnimationFolder + "/" + animFolderToLoad;
			AddAllAnimsFromFolder(path, animComponent);
		}
		
		foreach(LoadedAnimInfo animInfo in specificAnimsToLoad)
		{
			LoadWeaponAnim(animInfo.folderName, animInfo.clipName);
		}

		
		PlayIdleAnim();
	}
	
	private void LoadWeaponAnim(string folderName, string clipName)
	{
		if(weaponAnimationComponent)
		{
			string weaponClipName = GetWeaponClipNameFromPawnClipName(clipName);
			
			// Same naming as the pawn path in LoadAnimFromAnimInfo, with the weapon folder, model
			// and derived clip name; a missing resource is skipped without a warning.
			string path = weaponAnimationFolder + "/" + folderName + "/" + weaponAnimModel + "@" + weaponClipName;
			Animation animComponent = (Animation)Resources.Load(path, typeof(Animation));
	    			
	    	if(animComponent)
			{
				weaponAnimationComponent.AddClip(animComponent.clip, animComponent.clip.name);
			}
		}
	}
	#endregion
	
	protected void Log(object message)
	{
		// Enemy and player controllers log under separate masks so each can be filtered on its
		// own.
		ulong mask = 0UL;
		if(pawnModel.isEnemy)
		{
			mask = Logger.Mask_PawnAnimControllerEnemy;
		}
		else
		{
			mask = Logger.Mask_PawnAnimControllerPlayer;
		}
		
		Logger.Log(mask, pawnModel.pawnName + " " + message, gameObject);
	}
}
