// Plain stand-in of the engine's legacy animation: the component holds clips and their states by name;
// a played state counts as playing until its length (at its speed) has passed. Nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
		public Object objectReferenceParameter;
		public float time;
	}

	public class AnimationClip : Object
	{
		public float frameRate = 30f;
		public float length;
		List<AnimationEvent> events;

		public void AddEvent(AnimationEvent evt)
		{
			if (events == null)
			{
				events = new List<AnimationEvent>();
			}
			events.Add(evt);
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		public float time;
		public bool enabled;
		internal float startTime;

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		internal bool running
		{
			get
			{
				return enabled && speed != 0f && (Time.time - startTime) * System.Math.Abs(speed) < length;
			}
		}

		public static implicit operator bool(AnimationState state)
		{
			return state != null;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		List<AnimationState> states;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					if (clip != null)
					{
						AddClip(clip, clip.name);
					}
				}
				return states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in States)
				{
					if (state.name == name)
					{
						return state;
					}
				}
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in States)
				{
					if (state.running)
					{
						return true;
					}
				}
				return false;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return States.GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state == null)
			{
				state = new AnimationState();
				state.name = newName;
				States.Add(state);
			}
			state.clip = clip;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.running;
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			foreach (AnimationState other in States)
			{
				other.enabled = false;
			}
			Start(state);
			return true;
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		// Queued states start at once here: nothing is really playing ahead of them.
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			return PlayQueued(animation);
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			if (state != null)
			{
				Play(animation);
			}
			return state;
		}

		public void Rewind(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.time = 0f;
				state.startTime = Time.time;
			}
		}

		public void Stop()
		{
			foreach (AnimationState state in States)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		static void Start(AnimationState state)
		{
			state.enabled = true;
			state.time = 0f;
			state.startTime = Time.time;
		}
	}
}
