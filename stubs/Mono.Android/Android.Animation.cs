// Stand-in for Android's animators: an animation jumps to its end on the UI queue (its update
// handlers see the start and the end value, its listeners the start and the end).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Animation
{
    public partial interface ITimeInterpolator : IJavaObject
    {
        float GetInterpolation(float input);
    }

    public abstract partial class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> listeners = new List<IAnimatorListener>();

        public bool IsStarted { get; private set; }
        public bool IsRunning => IsStarted;
        public long Duration { get; private set; } = 300;

        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;

        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public virtual void SetInterpolator(ITimeInterpolator value)
        {
        }

        public void AddListener(IAnimatorListener listener) => listeners.Add(listener);

        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>Runs the animation to its end on the UI queue.</summary>
        public virtual void Start()
        {
            IsStarted = true;
            Looper.MainLooper.Enqueue(() =>
            {
                if (!IsStarted)
                {
                    return;
                }
                listeners.ToList().ForEach(l => l.OnAnimationStart(this));
                AnimationStart?.Invoke(this, EventArgs.Empty);
                Run();
                IsStarted = false;
                listeners.ToList().ForEach(l => l.OnAnimationEnd(this));
                AnimationEnd?.Invoke(this, EventArgs.Empty);
            });
        }

        protected virtual void Run()
        {
        }

        public virtual void Cancel()
        {
            if (IsStarted)
            {
                IsStarted = false;
                listeners.ToList().ForEach(l => l.OnAnimationCancel(this));
            }
        }

        public virtual void End() => Cancel();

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

        public static ValueAnimator OfInt(params int[] values) => OfFloat(values.Select(v => (float)v).ToArray());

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
        public virtual float GetInterpolation(float input) => input;
    }

    public partial class LinearInterpolator : BaseInterpolator
    {
    }

    public partial class DecelerateInterpolator : BaseInterpolator
    {
        public DecelerateInterpolator()
        {
        }

        public DecelerateInterpolator(float factor)
        {
        }

        public override float GetInterpolation(float input) => 1 - (1 - input) * (1 - input);
    }

    public partial class AccelerateDecelerateInterpolator : BaseInterpolator
    {
    }

    /// <summary>A view animation: ends at once; its end listeners run on the UI queue.</summary>
    public abstract partial class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        internal void RunOn(View view) => Android.OS.Looper.MainLooper.Enqueue(() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this)));

        public partial class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }
    }

    public partial class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees)
        {
        }

        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue)
        {
        }
    }

    public enum Dimension
    {
        Absolute = 0,
        RelativeToSelf = 1,
        RelativeToParent = 2,
    }
}
