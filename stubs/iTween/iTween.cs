// Stand-in for the iTween tweening library: each call adds an iTween component to the target that
// changes its transform (or sends a colour to a method by name) over time in the frame loop, with
// the one easing src/ names (easeOutExpo), and then removes itself. Only the calls and Hashtable arguments
// src/ uses: "position", "scale", "rotation", "from", "to", "time", "onupdate".
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutExpo
	}

	const float DefaultTime = 1.0f;

	string type;
	Hashtable args;
	float time;
	float elapsed;
	bool begun;
	bool stopped;

	Vector3 from;
	Vector3 to;
	Color colorFrom;
	Color colorTo;

	public static Hashtable Hash(params object[] keysAndValues)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
		{
			table[keysAndValues[i]] = keysAndValues[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", args);
	}

	/// <summary>
	/// Sends the colour going from "from" to "to" to the target's "onupdate" method every frame.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, "value", args);
	}

	/// <summary>
	/// Moves the target by a random offset within amount, shrinking to none over time.
	/// </summary>
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, "shake", Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// Swings the target's rotation by amount (degrees) and back, dying down over time.
	/// </summary>
	public static void PunchRotation(GameObject target, Vector3 amount, float time)
	{
		Launch(target, "punch", Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// Stops the target's tweens of one type ("move", "scale", "rotate", "value", "shake",
	/// "punch"); a shake or punch puts the target back where it started.
	/// </summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.GetComponentsInChildren<iTween>(true))
		{
			if (tween.gameObject == target && tween.type == type && !tween.stopped)
			{
				if (tween.begun && (type == "shake" || type == "punch"))
				{
					tween.Apply(1.0f);
				}
				tween.End();
			}
		}
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		// A new tween replaces a running one of the same type, as both would drive the same values.
		Stop(target, type);
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : DefaultTime;
	}

	void Update()
	{
		if (stopped)
		{
			return;
		}
		if (!begun)
		{
			Begin();
		}
		elapsed += Time.deltaTime;
		float t = time > 0 ? System.Math.Min(elapsed / time, 1.0f) : 1.0f;
		Apply(t);
		if (t >= 1.0f)
		{
			End();
		}
	}

	void Begin()
	{
		begun = true;
		switch (type)
		{
		case "move":
			from = transform.position;
			to = (Vector3)args["position"];
			break;
		case "scale":
			from = transform.localScale;
			to = (Vector3)args["scale"];
			break;
		case "rotate":
			from = transform.eulerAngles;
			Vector3 target = (Vector3)args["rotation"];
			// Each angle turns the short way round.
			to = new Vector3(from.x + ShortAngle(target.x - from.x), from.y + ShortAngle(target.y - from.y), from.z + ShortAngle(target.z - from.z));
			break;
		case "value":
			colorFrom = (Color)args["from"];
			colorTo = (Color)args["to"];
			break;
		case "shake":
			from = transform.position;
			to = (Vector3)args["amount"];
			break;
		case "punch":
			from = transform.localEulerAngles;
			to = (Vector3)args["amount"];
			break;
		}
	}

	void Apply(float t)
	{
		switch (type)
		{
		case "move":
			transform.position = from + (to - from) * Ease(t);
			break;
		case "scale":
			transform.localScale = from + (to - from) * Ease(t);
			break;
		case "rotate":
			transform.eulerAngles = from + (to - from) * Ease(t);
			break;
		case "value":
			gameObject.SendMessage((string)args["onupdate"], colorFrom + (colorTo - colorFrom) * Ease(t));
			break;
		case "shake":
			float left = 1.0f - t;
			transform.position = from + new Vector3(Random.Range(-to.x, to.x), Random.Range(-to.y, to.y), Random.Range(-to.z, to.z)) * left;
			break;
		case "punch":
			// A swing of three back-and-forths whose size falls to nothing at the end.
			float swing = (float)(System.Math.Sin(t * System.Math.PI * 6.0) * (1.0 - t));
			transform.localEulerAngles = from + to * swing;
			break;
		}
	}

	void End()
	{
		stopped = true;
		Destroy(this);
	}

	static float ShortAngle(float delta)
	{
		delta %= 360.0f;
		if (delta > 180.0f)
		{
			delta -= 360.0f;
		}
		else if (delta < -180.0f)
		{
			delta += 360.0f;
		}
		return delta;
	}

	// easeOutExpo
	static float Ease(float t)
	{
		return t >= 1.0f ? 1.0f : 1.0f - (float)System.Math.Pow(2.0, -10.0 * t);
	}
}
