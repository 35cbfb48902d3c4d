/*
 * Plays a cut scene's sound effects and music cues at timed offsets once the cut-scene-started
 * event fires. Awake loads the cue settings for cutsceneSfxKey from GameParameters, takes the
 * clips from an AudioClipContainer on the same object, and creates a SoundManager if none exists.
 * Update then advances a timer and fires each cue in list order as its time passes.
 */
using UnityEngine;

public class CutSceneSFXController : MonoBehaviour {
 
    public string cutsceneSfxKey;

    private CutsceneSfxInfo cutsceneSfxInfo { get; set; }

    private AudioClipContainer audioClipContainer { get; set; }
    private int currentIndexSfx { get; set; }
    private int currentIndexMusic { get; set; }
    private float timer { get; set; }
    private bool started { get; set; }

    private void Awake()
    {
        if(string.IsNullOrEmpty(cutsceneSfxKey) )
        {
            Logger.LogWarning(Logger.Mask_Cutscene, "You must set a value for cutsceneSfxKey in CutSceneSFXController component", gameObject);
        }

        cutsceneSfxInfo = GameParameters.GetInstance().GetCutsceneSfxInfo(cutsceneSfxKey);

        //fetch reference to AudioClipContainer
        audioClipContainer = gameObject.GetComponent<AudioClipContainer>();

        if (audioClipContainer == null)
        {
            Logger.LogWarning(Logger.Mask_Cutscene, "You must attach AudioClipContainer to game object with CutSceneSFXController component", gameObject);
        }


        // Clips pair with trigger times by index, so when the sizes differ, the extra entries on
        // the longer side are never played.
        if (audioClipContainer != null && audioClipContainer.audioClips.Length != cutsceneSfxInfo.triggerTimes.Count)
        {
            Logger.LogWarning(Logger.Mask_Cutscene, "Size of audioclips array in AudioClipContainer no the same as number of trigger times in cutsceneSFX settings", gameObject);
        }

        started = false;

        // instantiate soundmanger if does not exists
		if(SoundManager.Instance == null) {
			 Instantiate(Resources.Load("Sounds/Manager/SoundManager"));
		}

        // attach event
        GameEventManager.OnCutSceneStarted += OnCutSceneStarted;
    }

    private void OnDestroy(){
		GameEventManager.OnCutSceneStarted -= OnCutSceneStarted;
    }

	private void OnCutSceneStarted()
    {
        // Cue indices are not reset here, so a second event continues from the next unplayed cue.
        started = true;

        // reset counter
        timer = 0;
    }

    private void Update()
    {
        // Nothing plays without the start event, loaded settings and an AudioSource on this
        // object.
        if (started && cutsceneSfxInfo != null && audio)
        {
            // update timer
            timer += Time.deltaTime;

			//play clip one-shot if its time
		    if (audioClipContainer != null && currentIndexSfx < cutsceneSfxInfo.triggerTimes.Count && currentIndexSfx < audioClipContainer.audioClips.Length)
            {
                float time = cutsceneSfxInfo.triggerTimes[currentIndexSfx];
                // At most one clip plays per frame: with cues at 0.5 and 0.6 and a single
                // 0.7-second frame, the second one plays on the next frame.
                if (timer > time)
                {
                    audio.PlayOneShot(audioClipContainer.audioClips[currentIndexSfx]);

                    // next clip index
                    currentIndexSfx++;
                }
		    }

            // An entry with an empty musicPrefab stops the music sequence there, since the index
            // never moves past it.
            if(currentIndexMusic < cutsceneSfxInfo.musicInfoList.Count && !string.IsNullOrEmpty(cutsceneSfxInfo.musicInfoList[currentIndexMusic].musicPrefab))
            {
                CutsceneMusicInfo musicInfo = cutsceneSfxInfo.musicInfoList[currentIndexMusic];

                float time = musicInfo.time;
                if (timer > time)
                {
                    GameEventManager.PlayMusic(SoundManager.MusicType.Cutscene, musicInfo.musicPrefab);

                    // next music info index
                    currentIndexMusic++;
                }
            }

        }
    }
}
