// Stands in for iTween: tweens of position, scale, rotation, colour and values, run by the frame loop.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component to the target. It waits for "delay", then reads the start
/// values, and eases them to the end values over "time" (or at "speed"), calling "onstart",
/// "onupdate" and "oncomplete" by name on their targets (the tweened object by default).
/// Hashtable keys are matched without regard to case.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		linear,
		bounce
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	public string type;
	public string method;
	public Hashtable args;
	protected float time = 1f;
	protected float delay;
	protected float percentage;
	protected EaseType easeType = EaseType.easeOutExpo;
	protected LoopType loopType;
	protected bool isLocal;
	protected bool realTime;
	protected bool isRunning;
	protected bool reverse;
	protected bool stopped;
	protected float lastRealTime;
	protected Vector3 from3;
	protected Vector3 to3;
	protected Renderer[] renderers;
	protected Color[] fromColors;
	protected Color[] toColors;
	protected float fromValue;
	protected float toValue;
	protected float value;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(args.Length / 2);
		// A last unpaired argument is dropped here, while iTween's Hash logs an error and returns
		// null when the count is odd.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hashTable[args[i]] = args[i + 1];
		}
		return hashTable;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "to");
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "from");
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "by");
	}

	public static void MoveAdd(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), "move", "add");
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "to");
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		ScaleFrom(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "from");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "to");
	}

	public static void RotateFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "from");
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "by");
	}

	public static void ColorTo(GameObject target, Color color, float time)
	{
		ColorTo(target, Hash("color", color, "time", time));
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", "to");
	}

	public static void ColorFrom(GameObject target, Color color, float time)
	{
		ColorFrom(target, Hash("color", color, "time", time));
	}

	public static void ColorFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", "from");
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", "to");
	}

	public static void FadeFrom(GameObject target, float alpha, float time)
	{
		Launch(target, Hash("alpha", alpha, "time", time), "color", "from");
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		PunchScale(target, Hash("amount", amount, "time", time));
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, "punchscale", "punch");
	}

	public static void PunchRotation(GameObject target, Hashtable args)
	{
		Launch(target, args, "punchrotation", "punch");
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "value", "to");
	}

	public static void Stop()
	{
		foreach (iTween tween in FindObjectsOfType(typeof(iTween)))
		{
			tween.Dispose();
		}
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents(typeof(iTween)))
		{
			tween.Dispose();
		}
	}

	/// <summary>
	/// A From tween shows its start state at once, before any delay.
	/// </summary>
	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.method = method;
		tween.args = new Hashtable();
		foreach (DictionaryEntry entry in args)
		{
			tween.args[((string)entry.Key).ToLowerInvariant()] = entry.Value;
		}
		tween.RetrieveArgs();
		if (method == "from")
		{
			tween.GenerateTargets();
			tween.Apply(0f);
		}
	}

	void RetrieveArgs()
	{
		time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		if (args.Contains("easetype"))
		{
			// Only the names in this stub's EaseType parse, so a name iTween knows, such as
			// "easeOutBack", makes Enum.Parse throw here.
			easeType = args["easetype"] is EaseType ? (EaseType)args["easetype"] : (EaseType)Enum.Parse(typeof(EaseType), (string)args["easetype"], true);
		}
		if (args.Contains("looptype"))
		{
			object loop = args["looptype"];
			if (loop is LoopType)
			{
				loopType = (LoopType)loop;
			}
			else
			{
				Enum.TryParse<LoopType>((string)loop, true, out loopType);
			}
		}
		isLocal = args.Contains("islocal") && (bool)args["islocal"];
		realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		lastRealTime = Time.realtimeSinceStartup;
	}

	Vector3 Overridden(Vector3 start, string vectorKey)
	{
		// The value is cast straight to Vector3, so a Transform throws InvalidCastException here.
		// iTween accepts a Transform for "position", "scale" and "rotation".
		Vector3 result = args.Contains(vectorKey) ? (Vector3)args[vectorKey] : start;
		if (args.Contains("x"))
		{
			result.x = Convert.ToSingle(args["x"]);
		}
		if (args.Contains("y"))
		{
			result.y = Convert.ToSingle(args["y"]);
		}
		if (args.Contains("z"))
		{
			result.z = Convert.ToSingle(args["z"]);
		}
		return result;
	}

	/// <summary>
	/// Reads the start values from the target and works out the end values; a From tween swaps
	/// the two.
	/// </summary>
	void GenerateTargets()
	{
		switch (type)
		{
		case "move":
			if (method == "by" || method == "add")
			{
				from3 = transform.position;
				Vector3 amount = Overridden(Vector3.zero, "amount");
				// No "space" argument is read: "by" always moves along the object's own axes and
				// "add" along world axes, while iTween lets "space" pick world or local axes.
				to3 = from3 + (method == "by" ? transform.rotation * amount : amount);
				isLocal = false;
			}
			else
			{
				// Only one end point is read, from "position" or x, y and z. A "path" of points,
				// which iTween's MoveTo accepts, is ignored here.
				from3 = isLocal ? transform.localPosition : transform.position;
				to3 = Overridden(from3, "position");
			}
			break;
		case "scale":
			from3 = transform.localScale;
			to3 = Overridden(from3, "scale");
			break;
		case "rotate":
			from3 = isLocal ? transform.localEulerAngles : transform.eulerAngles;
			if (method == "by")
			{
				to3 = from3 + Overridden(Vector3.zero, "amount") * 360f;
			}
			else
			{
				to3 = Overridden(from3, "rotation");
				for (int i = 0; i < 3; i++)
				{
					float turn = (to3[i] - from3[i]) % 360f;
					to3[i] = from3[i] + (turn > 180f ? turn - 360f : (turn < -180f ? turn + 360f : turn));
				}
			}
			break;
		case "punchscale":
			from3 = transform.localScale;
			to3 = Overridden(Vector3.zero, "amount");
			break;
		case "punchrotation":
			from3 = transform.localEulerAngles;
			to3 = Overridden(Vector3.zero, "amount");
			break;
		case "color":
			bool includeChildren = !args.Contains("includechildren") || (bool)args["includechildren"];
			// Only renderers are tinted, through their main material colour, while iTween's colour
			// tweens also drive GUITexture, GUIText and Light components.
			renderers = Array.ConvertAll(includeChildren ? GetComponentsInChildren(typeof(Renderer), true) : GetComponents(typeof(Renderer)), c => (Renderer)c);
			fromColors = new Color[renderers.Length];
			toColors = new Color[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
			{
				fromColors[i] = renderers[i].material.color;
				Color c = args.Contains("color") ? (Color)args["color"] : fromColors[i];
				c.r = args.Contains("r") ? Convert.ToSingle(args["r"]) : c.r;
				c.g = args.Contains("g") ? Convert.ToSingle(args["g"]) : c.g;
				c.b = args.Contains("b") ? Convert.ToSingle(args["b"]) : c.b;
				c.a = args.Contains("a") ? Convert.ToSingle(args["a"]) : c.a;
				c.a = args.Contains("alpha") ? Convert.ToSingle(args["alpha"]) : c.a;
				c.a = args.Contains("amount") ? Convert.ToSingle(args["amount"]) : c.a;
				toColors[i] = c;
			}
			if (method == "from")
			{
				Color[] swap = fromColors;
				fromColors = toColors;
				toColors = swap;
			}
			break;
		case "value":
			// Only numbers work here: a Vector2, Vector3, Color or Rect, which iTween's ValueTo
			// accepts, makes Convert.ToSingle throw.
			fromValue = Convert.ToSingle(args["from"]);
			toValue = Convert.ToSingle(args["to"]);
			break;
		}
		if (method == "from" && type != "color")
		{
			Vector3 swap = from3;
			from3 = to3;
			to3 = swap;
		}
		if (args.Contains("speed"))
		{
			float distance = type == "value" ? Mathf.Abs(toValue - fromValue) : (to3 - from3).magnitude;
			time = distance / Convert.ToSingle(args["speed"]);
		}
	}

	void Update()
	{
		if (stopped)
		{
			return;
		}
		float deltaTime = realTime ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
		lastRealTime = Time.realtimeSinceStartup;
		if (!isRunning)
		{
			delay -= deltaTime;
			if (delay > 0f)
			{
				return;
			}
			TweenStart();
			if (stopped)
			{
				return;
			}
		}
		percentage = time > 0f ? percentage + deltaTime / time : 1f;
		if (percentage < 1f)
		{
			Apply(reverse ? 1f - percentage : percentage);
			CallBack("onupdate");
			return;
		}
		Apply(reverse ? 0f : 1f);
		CallBack("onupdate");
		if (loopType == LoopType.none)
		{
			Dispose();
		}
		else
		{
			percentage = 0f;
			if (loopType == LoopType.pingPong)
			{
				reverse = !reverse;
			}
		}
		CallBack("oncomplete");
	}

	/// <summary>
	/// A tween that starts stops the running tween of the same kind on its object.
	/// </summary>
	void TweenStart()
	{
		CallBack("onstart");
		foreach (iTween other in GetComponents(typeof(iTween)))
		{
			if (other != this && other.isRunning && !other.stopped && other.type == type && other.method == method)
			{
				other.Dispose();
			}
		}
		if (method != "from")
		{
			GenerateTargets();
		}
		isRunning = true;
	}

	void Apply(float t)
	{
		float e = Ease(t);
		switch (type)
		{
		case "move":
			if (isLocal)
			{
				transform.localPosition = from3 + (to3 - from3) * e;
			}
			else
			{
				transform.position = from3 + (to3 - from3) * e;
			}
			break;
		case "scale":
			transform.localScale = from3 + (to3 - from3) * e;
			break;
		case "rotate":
			if (isLocal)
			{
				transform.localEulerAngles = from3 + (to3 - from3) * e;
			}
			else
			{
				transform.eulerAngles = from3 + (to3 - from3) * e;
			}
			break;
		case "punchscale":
			transform.localScale = from3 + to3 * Punch(t);
			break;
		case "punchrotation":
			transform.localEulerAngles = from3 + to3 * Punch(t);
			break;
		case "color":
			for (int i = 0; i < renderers.Length; i++)
			{
				Color a = fromColors[i];
				Color b = toColors[i];
				renderers[i].material.color = new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
			}
			break;
		case "value":
			value = fromValue + (toValue - fromValue) * e;
			break;
		}
	}

	/// <summary>
	/// A shake that dies away: zero at the start and at the end.
	/// </summary>
	static float Punch(float t)
	{
		return Mathf.Sin(t * Mathf.PI * 6f) * (1f - t);
	}

	float Ease(float t)
	{
		switch (easeType)
		{
		case EaseType.easeInQuad:
			return t * t;
		case EaseType.easeOutQuad:
			return t * (2f - t);
		case EaseType.easeInOutQuad:
			return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		case EaseType.easeInSine:
			return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case EaseType.easeOutSine:
			return Mathf.Sin(t * Mathf.PI / 2f);
		case EaseType.easeInOutSine:
			return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
		case EaseType.easeInExpo:
			return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
		case EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.easeInOutExpo:
			if (t <= 0f || t >= 1f)
			{
				return t <= 0f ? 0f : 1f;
			}
			return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : 1f - Mathf.Pow(2f, 10f - 20f * t) / 2f;
		case EaseType.bounce:
			if (t < 1f / 2.75f)
			{
				return 7.5625f * t * t;
			}
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		default:
			return t;
		}
	}

	/// <summary>
	/// The value tween hands its current value to onupdate; other callbacks get their
	/// "...params" entry, if any.
	/// </summary>
	void CallBack(string callback)
	{
		string methodName = args[callback] as string;
		if (methodName == null)
		{
			return;
		}
		GameObject target = args.Contains(callback + "target") ? (GameObject)args[callback + "target"] : gameObject;
		object param = (callback == "onupdate" && type == "value") ? value : args[callback + "params"];
		if (param == null)
		{
			target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(methodName, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Dispose()
	{
		stopped = true;
		Destroy(this);
	}
}
