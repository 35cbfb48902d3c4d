// Stand-in for the 2D sprite kit's clip player (tk2dSpriteAnimator), its clip library
// (tk2dSpriteAnimation) and clips (tk2dSpriteAnimationClip). The art is not shipped: a clip the
// game asks for by name and the library doesn't have is added with a few frames at a default fps.
// A playing clip runs for its frames in the frame loop, then stops and calls AnimationCompleted.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
}

public class tk2dSpriteAnimationClip
{
	const int DefaultFrameCount = 8;
	const float DefaultFps = 30.0f;

	public string name;
	public tk2dSpriteAnimationFrame[] frames;
	public float fps = DefaultFps;

	public tk2dSpriteAnimationClip(string name)
	{
		this.name = name;
		frames = new tk2dSpriteAnimationFrame[DefaultFrameCount];
		for (int i = 0; i < frames.Length; i++)
		{
			frames[i] = new tk2dSpriteAnimationFrame();
		}
	}

	/// <summary>
	/// Seconds one run of the clip lasts.
	/// </summary>
	public float Duration
	{
		get { return frames.Length / fps; }
	}
}

public class tk2dSpriteAnimation
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[] { new tk2dSpriteAnimationClip("default") };

	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i].name == name)
			{
				return i;
			}
		}
		Array.Resize(ref clips, clips.Length + 1);
		clips[clips.Length - 1] = new tk2dSpriteAnimationClip(name);
		return clips.Length - 1;
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		int id = GetClipIdByName(name);
		return clips[id];
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library = new tk2dSpriteAnimation();

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	public tk2dSpriteAnimationClip CurrentClip { get; private set; }

	public bool Playing { get; private set; }

	float clipTime;

	tk2dSprite sprite;

	/// <summary>
	/// The sprite this animator shows; one is added when the object has none.
	/// </summary>
	public tk2dSprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<tk2dSprite>();
				if (sprite == null)
				{
					sprite = gameObject.AddComponent<tk2dSprite>();
				}
			}
			return sprite;
		}
	}

	public int GetClipIdByName(string name)
	{
		return Library.GetClipIdByName(name);
	}

	/// <summary>
	/// Plays the last clip again, or the library's first clip.
	/// </summary>
	public void Play()
	{
		Play(CurrentClip != null ? CurrentClip : Library.clips[0]);
	}

	public void Play(string name)
	{
		Play(Library.GetClipByName(name));
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		CurrentClip = clip;
		clipTime = 0;
		Playing = true;
	}

	public void Stop()
	{
		Playing = false;
	}

	public void StopAndResetFrame()
	{
		Playing = false;
		clipTime = 0;
	}

	void Update()
	{
		if (!Playing)
		{
			return;
		}
		clipTime += Time.deltaTime;
		if (clipTime >= CurrentClip.Duration)
		{
			Playing = false;
			if (AnimationCompleted != null)
			{
				AnimationCompleted(this, CurrentClip);
			}
		}
	}
}
