// Stand-in for HOTween's Tweener and Sequence (small working replacement): interpolates members of a target over time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// What Tweener and Sequence share: the frame step and Kill.
	/// </summary>
	public abstract class TweenBase
	{
		internal bool killed;
		internal UpdateType updateType = UpdateType.Update;

		internal abstract void Step(float dt);

		/// <summary>
		/// Stops the tween where it is; no callback runs.
		/// </summary>
		public void Kill()
		{
			killed = true;
			HOTween.Remove(this);
		}
	}

	public class Tweener : TweenBase
	{
		internal readonly object target;
		internal readonly float duration;
		readonly TweenParms parms;
		readonly List<PropTween> props = new List<PropTween>();
		internal bool started;
		float elapsed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			updateType = parms.updateType;
		}

		// A destroyed UnityEngine.Object (a "null" one) ends its tween.
		internal bool TargetGone
		{
			get {
				UnityEngine.Object o = target as UnityEngine.Object;
				return !ReferenceEquals(o, null) && o == null;
			}
		}

		// Start values are read when the tween first runs, not when it is made.
		internal void Begin()
		{
			started = true;
			foreach (KeyValuePair<string, object> p in parms.props) {
				PropTween pt = PropTween.Create(target, p.Key, p.Value);
				if (pt != null) props.Add(pt);
			}
			HOTween.Overwrite(this);
		}

		internal void DropProps(Tweener newer)
		{
			foreach (PropTween p in newer.props) props.RemoveAll(o => o.name == p.name);
			if (props.Count == 0) Kill();
		}

		// Sets the members to their values at the given time of the tween.
		internal void ApplyAt(float time)
		{
			float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
			float e = t >= 1f ? 1f : HOTween.Ease(parms.ease, t);
			foreach (PropTween p in props) p.Apply(target, e);
		}

		internal override void Step(float dt)
		{
			if (TargetGone) {
				Kill();
				return;
			}
			if (!started) Begin();
			elapsed += dt;
			if (elapsed < duration) {
				ApplyAt(elapsed);
				return;
			}
			ApplyAt(duration);
			Kill();
			if (parms.onStepComplete != null) parms.onStepComplete();
			if (parms.onComplete != null) parms.onComplete();
		}
	}

	/// <summary>
	/// Tweens appended one after the other, played as one; it waits for Play().
	/// </summary>
	public class Sequence : TweenBase
	{
		readonly SequenceParms parms;
		readonly List<KeyValuePair<float, Tweener>> items = new List<KeyValuePair<float, Tweener>>();
		float duration;
		float elapsed;

		public Sequence(SequenceParms parms)
		{
			this.parms = parms ?? new SequenceParms();
		}

		/// <summary>
		/// The tween now runs as part of this sequence, after the tweens appended before it.
		/// </summary>
		public void Append(Tweener tween)
		{
			HOTween.Remove(tween);
			items.Add(new KeyValuePair<float, Tweener>(duration, tween));
			duration += tween.duration;
		}

		public void Play()
		{
			if (!killed) HOTween.Add(this);
		}

		internal override void Step(float dt)
		{
			foreach (KeyValuePair<float, Tweener> item in items) {
				if (item.Value.TargetGone) {
					Kill();
					return;
				}
			}
			if (duration <= 0f) {
				Kill();
				return;
			}
			elapsed += dt;
			bool done = parms.loops >= 0 && elapsed >= duration * Math.Max(parms.loops, 1);
			float total = done ? duration * Math.Max(parms.loops, 1) : elapsed;
			int loop = (int)(total / duration);
			float pos = total - loop * duration;
			// The very end of a finished loop counts as the end of that loop, not the start of the next.
			if (done) {
				loop--;
				pos = duration;
			}
			if (parms.loopType == LoopType.Yoyo && loop % 2 == 1) pos = duration - pos;
			// Tweens not reached yet go back to their start, the earliest last; then the reached ones play in
			// order, so on a member shared by several tweens the latest reached one decides.
			for (int i = items.Count - 1; i >= 0; i--) {
				Tweener t = items[i].Value;
				if (!t.killed && t.started && pos < items[i].Key) t.ApplyAt(0f);
			}
			foreach (KeyValuePair<float, Tweener> item in items) {
				Tweener t = item.Value;
				if (t.killed || pos < item.Key) continue;
				if (!t.started) t.Begin();
				t.ApplyAt(Mathf.Clamp(pos - item.Key, 0f, t.duration));
			}
			if (done) Kill();
		}
	}

	/// <summary>
	/// One member of the target: its accessor, start and end value.
	/// </summary>
	internal class PropTween
	{
		internal string name;
		FieldInfo field;
		PropertyInfo property;
		Type type;
		object start;
		object end;

		internal static PropTween Create(object target, string name, object endValue)
		{
			PropTween p = new PropTween();
			p.name = name;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null && p.field == null && p.property == null; t = t.BaseType) {
				p.field = t.GetField(name, flags);
				if (p.field == null) {
					PropertyInfo pi = t.GetProperty(name, flags);
					if (pi != null && pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0) p.property = pi;
				}
			}
			if (p.field == null && p.property == null) {
				Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property \"" + name + "\"");
				return null;
			}
			p.type = p.field != null ? p.field.FieldType : p.property.PropertyType;
			p.end = Convert(endValue, p.type);
			p.start = p.Get(target);
			if (p.type == typeof(string)) p.start = string.Empty;
			return p;
		}

		static object Convert(object v, Type type)
		{
			if (type == typeof(float)) return System.Convert.ToSingle(v);
			if (type == typeof(int)) return System.Convert.ToInt32(v);
			if (type == typeof(string)) return v == null ? string.Empty : v.ToString();
			if (type == typeof(Vector2) && v is Vector3) return (Vector2)(Vector3)v;
			if (type == typeof(Vector3) && v is Vector2) return (Vector3)(Vector2)v;
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color)) {
				if (v != null && v.GetType() == type) return v;
			}
			throw new ArgumentException("HOTween: cannot tween a " + type.Name + " to a " + (v == null ? "null" : v.GetType().Name));
		}

		object Get(object target)
		{
			return field != null ? field.GetValue(target) : property.GetValue(target, null);
		}

		internal void Apply(object target, float e)
		{
			object v;
			if (type == typeof(float)) {
				v = Lerp((float)start, (float)end, e);
			} else if (type == typeof(int)) {
				v = (int)Math.Round(Lerp((int)start, (int)end, e));
			} else if (type == typeof(Vector2)) {
				Vector2 a = (Vector2)start, b = (Vector2)end;
				v = new Vector2(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e));
			} else if (type == typeof(Vector3)) {
				Vector3 a = (Vector3)start, b = (Vector3)end;
				v = new Vector3(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e), Lerp(a.z, b.z, e));
			} else if (type == typeof(Color)) {
				Color a = (Color)start, b = (Color)end;
				v = new Color(Lerp(a.r, b.r, e), Lerp(a.g, b.g, e), Lerp(a.b, b.b, e), Lerp(a.a, b.a, e));
			} else {
				// A string grows character by character from empty to the end value.
				string s = (string)end;
				v = s.Substring(0, Math.Min(s.Length, (int)(s.Length * e)));
			}
			if (field != null) field.SetValue(target, v);
			else property.SetValue(target, v, null);
		}

		static float Lerp(float a, float b, float e)
		{
			return a + (b - a) * e;
		}
	}
}
