// Working replacement for the widget library MonoGameWidgets that the screens use.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using MonoGameWidgets.Animation;

namespace MonoGameWidgets.Widgets
{
    /// <summary>
    /// Something that changes over game time: Start once, then Update each frame until Done.
    /// </summary>
    public interface IAnimation
    {
        bool Started { get; }
        bool Done { get; }
        void Start(GameTime gameTime);
        void Update(GameTime gameTime);
    }

    /// <summary>
    /// Goes from one value to another in a given time, handing each value to a setter; the last
    /// value handed is exactly the end one, and Done turns true at the Update after it, so callers
    /// that act on each value while not Done see the end one. A fired token ends it at once,
    /// where it stands.
    /// </summary>
    public abstract class TweenAnimation<T> : IAnimation
    {
        private readonly T _from;
        private readonly T _to;
        private readonly TimeSpan _duration;
        private readonly Action<T> _setter;
        private readonly CancelationToken _token;
        private TimeSpan _startTime;
        private bool _endHanded;

        public bool Started { get; private set; }
        public bool Done { get; private set; }

        protected TweenAnimation(T from, T to, TimeSpan duration, Action<T> setter, CancelationToken token)
        {
            _from = from;
            _to = to;
            _duration = duration;
            _setter = setter;
            _token = token;
        }

        public void Start(GameTime gameTime)
        {
            Started = true;
            _startTime = gameTime.TotalGameTime;
            if (_token != null && _token.Fired)
            {
                Done = true;
                return;
            }
            _setter(_from);
        }

        public void Update(GameTime gameTime)
        {
            if (Done)
            {
                return;
            }
            if (_endHanded || _token != null && _token.Fired)
            {
                Done = true;
                return;
            }

            var t = _duration <= TimeSpan.Zero ? 1f : (float)((gameTime.TotalGameTime - _startTime).TotalSeconds / _duration.TotalSeconds);
            t = MathHelper.Clamp(t, 0f, 1f);
            _setter(Lerp(_from, _to, t));
            _endHanded = t >= 1f;
            Singletons.IsAnyAnimationIsPlaying = true;
        }

        protected abstract T Lerp(T from, T to, float amount);
    }

    public class LinearAnimation : TweenAnimation<float>
    {
        public LinearAnimation(float from, float to, TimeSpan duration, Action<float> setter, CancelationToken token = null)
            : base(from, to, duration, setter, token)
        {
        }

        protected override float Lerp(float from, float to, float amount)
        {
            return MathHelper.Lerp(from, to, amount);
        }
    }

    public class MoveAnimation : TweenAnimation<Vector2>
    {
        public MoveAnimation(Vector2 from, Vector2 to, TimeSpan duration, Action<Vector2> setter, CancelationToken token = null)
            : base(from, to, duration, setter, token)
        {
        }

        protected override Vector2 Lerp(Vector2 from, Vector2 to, float amount)
        {
            return Vector2.Lerp(from, to, amount);
        }
    }

    public class ColorAnimation : TweenAnimation<Color>
    {
        public ColorAnimation(Color from, Color to, TimeSpan duration, Action<Color> setter, CancelationToken token = null)
            : base(from, to, duration, setter, token)
        {
        }

        protected override Color Lerp(Color from, Color to, float amount)
        {
            return Color.Lerp(from, to, amount);
        }
    }

    /// <summary>
    /// Short ways to make animations.
    /// </summary>
    public static class Animation
    {
        public static IAnimation Value(float from, float to, TimeSpan duration, Action<float> setter)
        {
            return new LinearAnimation(from, to, duration, setter);
        }

        public static IAnimation Value(CancelationToken token, float from, float to, TimeSpan duration, Action<float> setter)
        {
            return new LinearAnimation(from, to, duration, setter, token);
        }

        public static IAnimation Move(CancelationToken token, Vector2 from, Vector2 to, TimeSpan duration, Action<Vector2> setter)
        {
            return new MoveAnimation(from, to, duration, setter, token);
        }

        /// <summary>
        /// Runs the action once, when started, and is done.
        /// </summary>
        public static IAnimation Action(Action action)
        {
            return new ActionAnimation(action);
        }

        private class ActionAnimation : IAnimation
        {
            private readonly Action _action;

            public bool Started { get; private set; }
            public bool Done { get; private set; }

            public ActionAnimation(Action action)
            {
                _action = action;
            }

            public void Start(GameTime gameTime)
            {
                Started = true;
                Done = true;
                _action();
            }

            public void Update(GameTime gameTime)
            {
            }
        }
    }

    /// <summary>
    /// Plays animations one after another; the next starts in the frame the previous ends.
    /// </summary>
    public class AnimationQueue
    {
        private readonly Queue<KeyValuePair<IAnimation, TaskCompletionSource<object>>> _queue =
            new Queue<KeyValuePair<IAnimation, TaskCompletionSource<object>>>();

        public void Enqueue(IAnimation animation)
        {
            _queue.Enqueue(new KeyValuePair<IAnimation, TaskCompletionSource<object>>(animation, null));
        }

        /// <summary>
        /// The task completes when this animation ends.
        /// </summary>
        public Task EnqueueWithTask(IAnimation animation)
        {
            var completion = new TaskCompletionSource<object>();
            _queue.Enqueue(new KeyValuePair<IAnimation, TaskCompletionSource<object>>(animation, completion));
            return completion.Task;
        }

        public void Update(GameTime gameTime)
        {
            while (_queue.Count > 0)
            {
                var head = _queue.Peek();
                if (!head.Key.Started)
                {
                    head.Key.Start(gameTime);
                }
                if (!head.Key.Done)
                {
                    head.Key.Update(gameTime);
                }
                if (!head.Key.Done)
                {
                    Singletons.IsAnyAnimationIsPlaying = true;
                    return;
                }

                // Taken off before completing, so whatever the waiter enqueues goes behind.
                _queue.Dequeue();
                if (head.Value != null)
                {
                    head.Value.SetResult(null);
                }
            }
        }
    }

    /// <summary>
    /// Robert Penner's elastic easings: t is the time, b the start, c the change, d the duration,
    /// a the amplitude, p the period.
    /// </summary>
    public static class AnimationFunctions
    {
        public static double ElasticEaseIn(double t, double b, double c, double d, double a, double p)
        {
            if (t <= 0)
            {
                return b;
            }
            t /= d;
            if (t >= 1)
            {
                return b + c;
            }
            var s = ElasticPhase(c, ref a, p);
            t -= 1;
            return -(a * Math.Pow(2, 10 * t) * Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
        }

        /// <summary>
        /// decay sets how fast the swing dies out (10 in Penner's form); with c = 0 it is a swing
        /// of amplitude a about b that dies out.
        /// </summary>
        public static double ElasticEaseOut(double t, double b, double c, double d, double a, double p, double decay)
        {
            if (t <= 0)
            {
                return b;
            }
            t /= d;
            if (t >= 1)
            {
                return b + c;
            }
            var s = ElasticPhase(c, ref a, p);
            return a * Math.Pow(2, -decay * t) * Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b;
        }

        /// <summary>
        /// The phase shift; an amplitude smaller than the change is raised to it.
        /// </summary>
        private static double ElasticPhase(double c, ref double a, double p)
        {
            if (a < Math.Abs(c))
            {
                a = c;
                return p / 4;
            }
            return p / (2 * Math.PI) * Math.Asin(c / a);
        }
    }
}
