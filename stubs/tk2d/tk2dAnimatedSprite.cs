// Stand-in for the 2D sprite kit's older animated sprite (tk2dAnimatedSprite): a sprite that plays
// one clip. Play runs the clip for its frames in the frame loop, then calls
// animationCompleteDelegate.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public AnimationCompleteDelegate animationCompleteDelegate;

	tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip("default");
	bool playing;
	float clipTime;

	public void Play()
	{
		playing = true;
		clipTime = 0;
	}

	public void Stop()
	{
		playing = false;
	}

	void Update()
	{
		if (!playing)
		{
			return;
		}
		clipTime += Time.deltaTime;
		if (clipTime >= clip.Duration)
		{
			playing = false;
			if (animationCompleteDelegate != null)
			{
				animationCompleteDelegate(this, 0);
			}
		}
	}
}
