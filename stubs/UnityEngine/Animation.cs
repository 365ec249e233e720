// Stand-in for the Unity engine's legacy animation: clips and states hold their values and move nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();

		// As in the engine, an unknown clip gives null.
		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			// Stops every other state whatever its layer, where Unity stops only those on the same
			// layer.
			foreach (AnimationState s in states)
				s.enabled = s == state;
			state.time = 0;
			return true;
		}

		/// <summary>
		/// Switches at once with no fade, where Unity fades over 0.3 seconds.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void Blend(string animation)
		{
			Blend(animation, 1, 0.3f);
		}

		/// <summary>
		/// fadeLength is ignored and the weight is set at once, where Unity fades to it.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state != null)
			{
				state.enabled = true;
				state.weight = targetWeight;
			}
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.enabled = false;
				s.time = 0;
			}
		}
	}

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y)
		{
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(TrackedReference x, TrackedReference y)
		{
			return !ReferenceEquals(x, y);
		}

		public static implicit operator bool(TrackedReference exists)
		{
			return (object)exists != null;
		}

		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	[System.Serializable]
	public sealed class AnimationState : TrackedReference
	{
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1;
		public float speed { get; set; } = 1;
		public float time { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0; } }

		public void AddMixingTransform(Transform mix)
		{
		}

		public void RemoveMixingTransform(Transform mix)
		{
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
