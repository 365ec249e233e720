// Stand-in for the Unity engine's MonoBehaviour: lifecycle messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		internal void Activated()
		{
			if (!awoken)
			{
				awoken = true;
				Engine.Call(this, "Awake", null);
			}
			if (enabled_ && !destroyed && gameObject_.activeInHierarchy)
				Engine.Call(this, "OnEnable", null);
		}

		internal void Deactivated()
		{
			if (awoken && enabled_)
				Engine.Call(this, "OnDisable", null);
			StopAllCoroutines();
		}

		internal void Destroyed()
		{
			if (awoken)
				Engine.Call(this, "OnDestroy", null);
			destroyed = true;
			StopAllCoroutines();
			CancelInvoke();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObject_.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine, methodName = methodName };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.coroutines)
				if (c.owner == this && c.methodName == methodName)
					c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines)
				if ((object)c.owner == this)
					c.done = true;
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.InvokeCall { owner = this, methodName = methodName, time = Time.time + time, frame = Time.frameCount });
		}

		public void CancelInvoke()
		{
			Engine.invokes.RemoveAll(i => (object)i.owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => (object)i.owner == this && i.methodName == methodName);
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object waitFor;
		internal float resumeAt;
		internal int frame;

		internal bool Ready()
		{
			if (waitFor is Coroutine c)
				return c.done;
			if (waitFor is WWW www)
				return www.isDone;
			// Any other yielded value, including null or an IEnumerator, only resumes the
			// coroutine on a later frame, while Unity runs a yielded IEnumerator as a nested
			// coroutine first.
			return frame < Time.frameCount && (!(waitFor is WaitForSeconds) || Time.time >= resumeAt);
		}

		// Runs the routine up to its next yield; a coroutine waiting for this one goes on as soon as it ends.
		internal void Step()
		{
			try
			{
				if (routine.MoveNext())
				{
					waitFor = routine.Current;
					frame = Time.frameCount;
					if (waitFor is WaitForSeconds w)
						resumeAt = Time.time + w.seconds;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			done = true;
			foreach (Coroutine other in Engine.coroutines.ToArray())
				if (!other.done && other.waitFor == this)
					other.Step();
		}
	}
}
