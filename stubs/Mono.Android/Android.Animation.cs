// Stand-in for Android's animators: an animation jumps to its end on the UI queue (its update
// handlers see the start and the end value; a view's animator gives its listener the start and the
// end).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Animation
{
    public partial interface ITimeInterpolator : IJavaObject
    {
    }

    public abstract partial class Animator : Java.Lang.Object
    {
        public bool IsStarted { get; private set; }

        /// <summary>
        /// The duration is ignored. The animation ends on the next pass of the UI queue, not after
        /// that many milliseconds as on Android.
        /// </summary>
        public virtual Animator SetDuration(long duration) => this;

        public virtual void SetInterpolator(ITimeInterpolator value)
        {
        }

        /// <summary>Runs the animation to its end on the UI queue.</summary>
        public virtual void Start()
        {
            IsStarted = true;
            Looper.MainLooper.Enqueue(() =>
            {
                if (IsStarted)
                {
                    Run();
                }
                IsStarted = false;
            });
        }

        /// <summary>Stops an animation that has not run yet.</summary>
        public virtual void Cancel() => IsStarted = false;

        protected virtual void Run()
        {
        }

        public partial interface IAnimatorListener : IJavaObject
        {
            void OnAnimationStart(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationCancel(Animator animation);
            void OnAnimationRepeat(Animator animation);
        }
    }

    public partial class ValueAnimator : Animator
    {
        float[] floats = { 0, 1 };

        /// <summary>The current value (a boxed float).</summary>
        public object AnimatedValue { get; private set; }

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { floats = values, AnimatedValue = values[0] };

        public new ValueAnimator SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }

        protected override void Run()
        {
            foreach (var value in new[] { floats[0], floats[floats.Length - 1] })
            {
                AnimatedValue = value;
                Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
            }
        }

        public partial class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }
    }
}

namespace Android.Views
{
    public partial class ViewPropertyAnimator
    {
        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener)
        {
            changes.Insert(0, () => listener?.OnAnimationStart(null));
            // Each call adds one more listener, where Android's SetListener replaces the previous
            // one. The listener also receives null in place of the animator.
            endAction += () => listener?.OnAnimationEnd(null);
            return this;
        }
    }
}

namespace Android.Views.Animations
{
    public partial interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    public partial class BaseInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public partial class LinearInterpolator : BaseInterpolator
    {
    }

    public partial class DecelerateInterpolator : BaseInterpolator
    {
        public DecelerateInterpolator()
        {
        }

    }

}
