// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and their enums (Unity 4
// engine): named clips with a length; playing one records when it started, so IsPlaying and
// AnimationState.time follow the game clock. Nothing is posed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public class AnimationClip : Object
	{
		float _length = 1f;

		// Seconds; the setter is the stand-in's way to give a clip its length.
		public float length { get { return _length; } set { _length = value; } }
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		string _name;
		float _speed = 1f;
		WrapMode _wrapMode;
		int _layer;
		internal bool playing;
		float startedAt;
		float offset;
		internal List<Transform> mixing = new List<Transform>();

		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; _name = name; }

		internal AnimationState Copy()
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s.mixing = new List<Transform>(mixing);
			return s;
		}

		static float Now { get { return Time.time; } }

		public string name { get { return _name; } set { _name = value; } }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public int layer { get { return _layer; } set { _layer = value; } }
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }

		public float speed
		{
			get { return _speed; }
			set { offset = time; startedAt = Now; _speed = value; }
		}

		public float time
		{
			get { return playing ? offset + (Now - startedAt) * _speed : offset; }
			set { offset = value; startedAt = Now; }
		}

		public void AddMixingTransform(Transform mix) { if (!mixing.Contains(mix)) mixing.Add(mix); }
		public void RemoveMixingTransform(Transform mix) { mixing.Remove(mix); }

		internal void Start(bool rewind)
		{
			if (playing && !rewind) return;
			offset = _speed < 0f ? length : 0f;
			startedAt = Now;
			playing = true;
		}

		internal void Stop() { playing = false; offset = 0f; }

		// A Once (or Default) state ends when its time leaves the clip; Loop and ClampForever play on.
		internal bool Running
		{
			get
			{
				if (!playing) return false;
				if (_wrapMode == WrapMode.Loop || _wrapMode == WrapMode.ClampForever) return true;
				float t = time;
				if ((_speed >= 0f && t < length) || (_speed < 0f && t > 0f)) return true;
				Stop();
				return false;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		List<AnimationState> queued = new List<AnimationState>();
		List<PlayMode> queuedModes = new List<PlayMode>();
		AnimationClip _clip;
		AnimationCullingType _cullingType;

		// The default clip, played by Play(); it is added to the clips if it is not there.
		public AnimationClip clip
		{
			get { return _clip; }
			set
			{
				_clip = value;
				if (value != null && Find(value.name) == null) AddClip(value, value.name);
			}
		}

		public AnimationCullingType cullingType { get { return _cullingType; } set { _cullingType = value; } }

		// As Unity's AddClip: the way play/ and tests give an object its named clips.
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = Find(newName);
			if (old != null) states.Remove(old);
			states.Add(new AnimationState(clip, newName));
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in states)
				if (s.name == name) return s;
			return null;
		}

		public AnimationState this[string name] { get { Advance(); return Find(name); } }
		public int GetClipCount() { return states.Count; }
		public IEnumerator GetEnumerator() { Advance(); return new List<AnimationState>(states).GetEnumerator(); }

		public bool IsPlaying(string name)
		{
			Advance();
			AnimationState s = Find(name);
			return s != null && s.Running;
		}

		public bool Play() { return _clip != null && Play(_clip.name); }
		public bool Play(string name) { return Start(name, PlayMode.StopSameLayer, false); }
		/// <summary>
		/// Both CrossFade forms ignore any fade length: the other states in the layer stop at once
		/// (all states with StopAll) and the new one plays at full weight. Unity instead fades
		/// between them, over 0.3 seconds by default or over fadeLength.
		/// </summary>
		public void CrossFade(string name) { Start(name, PlayMode.StopSameLayer, false); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Start(name, mode, false); }

		// Fades one clip towards a weight without touching the others; weight 0 ends it.
		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = Find(name);
			if (s == null) return;
			if (targetWeight > 0f) s.Start(false);
			else s.Stop();
		}

		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue) { return CrossFadeQueued(name, fadeLength, queue, PlayMode.StopSameLayer); }

		/// <summary>
		/// fadeLength is ignored here as well: the queued state starts outright once Advance finds
		/// no other state running, where Unity fades into it over fadeLength.
		/// </summary>
		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue, PlayMode mode)
		{
			AnimationState s = Find(name);
			if (s == null) return null;
			if (queue == QueueMode.PlayNow)
				Start(name, mode, true);
			else
			{
				queued.Add(s);
				queuedModes.Add(mode);
				Advance();
			}
			return s;
		}

		public void Stop()
		{
			foreach (AnimationState s in states) s.Stop();
			queued.Clear();
			queuedModes.Clear();
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null) s.Stop();
		}

		bool Start(string name, PlayMode mode, bool rewind)
		{
			AnimationState s = Find(name);
			if (s == null) return false;
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Stop();
			s.Start(rewind);
			return true;
		}

		// Ends finished states and starts the first queued one once the others have finished.
		void Advance()
		{
			while (queued.Count > 0)
			{
				AnimationState next = queued[0];
				foreach (AnimationState s in states)
					if (s != next && s.Running) return;
				queued.RemoveAt(0);
				PlayMode mode = queuedModes[0];
				queuedModes.RemoveAt(0);
				Start(next.name, mode, true);
			}
		}

		void Update() { Advance(); }

		internal override void AfterClone(Component source)
		{
			Animation from = (Animation)source;
			states = new List<AnimationState>();
			foreach (AnimationState s in from.states) states.Add(s.Copy());
			queued = new List<AnimationState>();
			queuedModes = new List<PlayMode>();
			for (int i = 0; i < from.queued.Count; i++)
			{
				AnimationState s = Find(from.queued[i].name);
				if (s == null) continue;
				queued.Add(s);
				queuedModes.Add(from.queuedModes[i]);
			}
		}
	}
}
