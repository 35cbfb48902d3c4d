// Stand-in for the vector-animation player's clip component (GAFMovieClip). The animations are
// not shipped: the clip has no frames, so its duration is zero, and play/stop do nothing.
using UnityEngine;

public class GAFMovieClip : MonoBehaviour
{
	public void play()
	{
	}

	public void stop()
	{
	}

	/// <summary>
	/// Seconds the clip lasts: none, as there are no frames.
	/// </summary>
	public float duration()
	{
		return 0;
	}
}
