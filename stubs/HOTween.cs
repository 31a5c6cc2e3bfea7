// Stand-in for the HOTween tween library (Holoville.HOTween), which no registry serves: a small
// working replacement with the members the game calls. Tweens run linearly, after their delay, and
// are advanced every frame by a hidden GameObject's Update, on the engine stand-in's clock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween {
	public class TweenParms {
		internal string property;
		internal object endValue;
		internal float delay;
		internal Action onStart, onComplete;

		public TweenParms Prop(string property, object endValue) {
			this.property = property;
			this.endValue = endValue;
			return this;
		}
		public TweenParms Delay(float delay) {
			this.delay = delay;
			return this;
		}
		public TweenParms OnStart(Action callback) {
			onStart = callback;
			return this;
		}
		public TweenParms OnComplete(Action callback) {
			onComplete = callback;
			return this;
		}
	}

	public class SequenceParms {
		internal Action onComplete;
		public SequenceParms OnComplete(Action callback) {
			onComplete = callback;
			return this;
		}
	}

	public class Tweener {
		internal object target;
		internal float duration, elapsed;
		internal TweenParms parms;
		internal bool paused;
		PropertyInfo property;
		object startValue;
		bool started;

		// Moves the tween on by deltaTime; true once it has reached its end value.
		internal bool Advance(float deltaTime) {
			elapsed += deltaTime;
			if (elapsed < parms.delay)
				return false;
			if (!started) {
				started = true;
				parms.onStart?.Invoke();
				property = target.GetType().GetProperty(parms.property);
				startValue = property.GetValue(target);
			}
			// Progress is linear here. HOTween's default ease is EaseOutQuad, so real tweens slow
			// down toward their end.
			float t = duration > 0f ? Math.Min(1f, (elapsed - parms.delay) / duration) : 1f;
			property.SetValue(target, Lerp(startValue, parms.endValue, t));
			return t >= 1f;
		}
		// A Quaternion property is turned towards a Vector3 of Euler angles.
		static object Lerp(object from, object to, float t) {
			if (from is Quaternion rotation)
				return Quaternion.Euler((Vector3)Lerp(rotation.eulerAngles, to, t));
			if (t >= 1f)
				return to;
			switch (from) {
			case float f:
				return f + ((float)to - f) * t;
			case Vector3 v:
				return v + ((Vector3)to - v) * t;
			case Color c:
				Color e = (Color)to;
				return new Color(c.r + (e.r - c.r) * t, c.g + (e.g - c.g) * t, c.b + (e.b - c.b) * t, c.a + (e.a - c.a) * t);
			}
			// Only float, Vector3, Color and Quaternion tween in this stub. HOTween also tweens
			// other types such as int and Vector2, which throw here.
			throw new NotSupportedException("Cannot tween a " + from.GetType().Name);
		}
	}

	/// <summary>Plays its tweens one after another; an empty sequence completes at once.</summary>
	public class Sequence {
		List<Tweener> tweens = new List<Tweener>();
		Action onComplete;

		public Sequence(SequenceParms parms) { onComplete = parms.onComplete; }
		public void Append(Tweener tweener) {
			HOTween.Runner.tweens.Remove(tweener);
			tweens.Add(tweener);
		}
		public void Play() {
			if (tweens.Count == 0) {
				onComplete?.Invoke();
				return;
			}
			Tweener next = tweens[0];
			tweens.RemoveAt(0);
			Action done = next.parms.onComplete;
			next.parms.onComplete = delegate {
				done?.Invoke();
				Play();
			};
			HOTween.Runner.tweens.Add(next);
		}
	}

	public static class HOTween {
		static HOTweenRunner runner;

		internal static HOTweenRunner Runner {
			get {
				if (!runner)
					runner = new GameObject("HOTween").AddComponent<HOTweenRunner>();
				return runner;
			}
		}
		public static Tweener To(object target, float duration, string property, object endValue) {
			return To(target, duration, new TweenParms().Prop(property, endValue));
		}
		public static Tweener To(object target, float duration, TweenParms parms) {
			Tweener tweener = new Tweener { target = target, duration = duration, parms = parms };
			Runner.tweens.Add(tweener);
			return tweener;
		}
		public static void Pause(object target) { SetPaused(target, true); }
		public static void Play(object target) { SetPaused(target, false); }
		static void SetPaused(object target, bool paused) {
			foreach (Tweener tweener in Runner.tweens.Where(t => t.target == target))
				tweener.paused = paused;
		}
	}

	class HOTweenRunner : MonoBehaviour {
		internal List<Tweener> tweens = new List<Tweener>();

		void Update() {
			foreach (Tweener tweener in tweens.Where(t => !t.paused).ToList()) {
				if (tweener.Advance(Time.deltaTime)) {
					tweens.Remove(tweener);
					tweener.parms.onComplete?.Invoke();
				}
			}
		}
	}
}
