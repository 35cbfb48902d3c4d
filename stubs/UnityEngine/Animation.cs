// Plain stand-in of the engine's legacy animation: the component holds clips and their states by name.
// Each frame (after the scripts' Update) a played state's time moves on by the scaled frame time at its
// speed: a looping clip starts over, another one stops playing at its end, and the clip's events whose
// time is passed are sent (SendMessage) to the animation's object. Nothing moves.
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

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	public class AnimationClip : Object
	{
		public float frameRate = 30f;
		public float length;
		public WrapMode wrapMode;
		internal List<AnimationEvent> events;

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

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		internal bool loops
		{
			get { return clip != null && clip.wrapMode == WrapMode.Loop && length > 0f; }
		}

		internal bool running
		{
			get { return enabled && (loops || time < length); }
		}

		// Moves the time on and sends the events passed on the way; a looping clip wraps round.
		internal void Step(GameObject go, float deltaTime)
		{
			float from = time;
			time += deltaTime * speed;
			while (true)
			{
				bool wraps = loops && time >= length;
				float to = wraps ? length : time;
				if (clip != null && clip.events != null)
				{
					foreach (AnimationEvent evt in clip.events.ToArray())
					{
						if (enabled && evt.time >= from && evt.time < to)
						{
							Loop.Send(go, evt.functionName, evt);
						}
					}
				}
				if (!wraps || !enabled)
				{
					return;
				}
				time -= length;
				from = 0f;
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

		// Queued states start at once here: the state playing before is cut, not waited for.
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
		}

		// The engine's animation step: the playing states of an enabled animation on an active object.
		internal void Step(float deltaTime)
		{
			foreach (AnimationState state in States.ToArray())
			{
				if (state.running && enabled && gameObject.activeInHierarchy)
				{
					state.Step(gameObject, deltaTime);
				}
			}
		}
	}
}
