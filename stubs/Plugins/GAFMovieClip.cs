// Stand-in for the vector-animation player's clip component (GAFMovieClip). The animations are
// not shipped: the clip has no frames, so its duration is zero, and play/stop only move a frame
// counter in the frame loop.
using UnityEngine;

public class GAFMovieClip : MonoBehaviour
{
	bool playing;
	int currentFrame;

	public void play()
	{
		playing = true;
	}

	public void stop()
	{
		playing = false;
	}

	/// <summary>
	/// Seconds the clip lasts: none, as there are no frames.
	/// </summary>
	public float duration()
	{
		return 0;
	}

	void Update()
	{
		if (playing)
		{
			currentFrame++;
		}
	}
}
