// Stand-in for HOTween's TweenParms and SequenceParms (small working replacement): the settings of a tween, chained.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal UpdateType updateType = Holoville.HOTween.UpdateType.Update;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallback onStepComplete;

		/// <summary>
		/// Tweens the field or property named member (public or not) of the target to endValue.
		/// </summary>
		public TweenParms Prop(string member, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(member, endValue));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms UpdateType(UpdateType type)
		{
			updateType = type;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}

		public TweenParms OnStepComplete(TweenDelegate.TweenCallback callback)
		{
			onStepComplete = callback;
			return this;
		}
	}

	public class SequenceParms
	{
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;

		/// <summary>
		/// loops -1 repeats forever.
		/// </summary>
		public SequenceParms Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}
	}
}
