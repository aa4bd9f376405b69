/*
 * Flips IsAnimating on an Animator's start, cancel and end callbacks and raises AnimationEnd
 * carrying the finished Animator in AnimatorEventArgs.
 */
using Android.Animation;
using System;

namespace SelneVio.Android.AnimatorListener
{
    public class NeedleAnimatorListener : Java.Lang.Object, Animator.IAnimatorListener
    {
		public event EventHandler AnimationEnd;

		public bool IsAnimating { get; private set; }

        public NeedleAnimatorListener() { }

		public void OnAnimationCancel(Animator animation)
		{
			IsAnimating = false;
		}

		public void OnAnimationEnd(Animator animation)
		{
			// Handlers run before IsAnimating is cleared, so a handler that reads it during the
			// event still sees true.
			AnimationEnd?.Invoke(this, new AnimatorEventArgs(animation));
			IsAnimating = false;
		}

		public void OnAnimationRepeat(Animator animation){}

		public void OnAnimationStart(Animator animation)
		{
			IsAnimating = true;
		}
	}

	public class AnimatorEventArgs : EventArgs
	{
		public Animator Animator { get; set; }

        public AnimatorEventArgs(Animator animation)
		{
			Animator = animation;
		}
	}
}
