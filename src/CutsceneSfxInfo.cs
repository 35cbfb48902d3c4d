/*
 * Holds cutscene audio timing: sound trigger times and timed music entries, both lists created
 * empty by the constructor so callers can add to them directly.
 */
using System.Collections.Generic;

public class CutsceneMusicInfo
{
	public float time;
	public string musicPrefab;
}

public class CutsceneSfxInfo
{
    public CutsceneSfxInfo()
    {
        triggerTimes = new List<float>();
        musicInfoList = new List<CutsceneMusicInfo>();
    }

    public List<float> triggerTimes { get; set; } // liste des temps où déclencher les sons.

	public List<CutsceneMusicInfo> musicInfoList{ get; set; }
}
