// Small working replacement for DOTween, the tweening library, which cannot be had here. It holds
// the shortcuts the scripts call: each tween moves a transform or a sprite's alpha over game time,
// with delay, ease, yoyo loops and callbacks, advanced once a frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InBack,
        OutSine,
        OutBounce
    }

    public enum LoopType
    {
        Yoyo
    }

    public delegate void TweenCallback();

    public class Tween
    {
        internal Component target;
        internal System.Func<Vector3> get;
        internal System.Action<Vector3> set;
        internal Vector3 from, to;
        internal float duration, delay, elapsed, jumpPower;
        internal int loops = 1, jumps;
        internal bool yoyo, paused, started;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate, onComplete;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        /// <summary>
        /// A loop count of -1 makes the tween finish on its first running frame here. DOTween
        /// treats -1 as looping forever.
        /// </summary>
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; yoyo = loopType == LoopType.Yoyo; return this; }
        public Tween OnUpdate(TweenCallback action) { onUpdate = action; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>
        /// Advances by dt. The start value is read after the delay, and the last step sets the end
        /// value exactly. Returns false once finished or once its object is gone.
        /// </summary>
        internal bool Step(float dt)
        {
            if (!target)
            {
                return false;
            }
            if (paused || (elapsed += dt) < delay)
            {
                return true;
            }
            if (!started)
            {
                started = true;
                from = get();
            }
            float t = elapsed - delay;
            bool done = t >= duration * loops;
            int loop = done ? loops - 1 : (int)(t / duration);
            float p = done ? 1 : t / duration - loop;
            if (yoyo && loop % 2 == 1)
            {
                p = 1 - p;
            }
            set(At(done ? p : Evaluate(p)));
            onUpdate?.Invoke();
            if (done)
            {
                onComplete?.Invoke();
            }
            return !done;
        }

        Vector3 At(float e)
        {
            if (e == 1)
            {
                return to;
            }
            var v = from + (to - from) * e;
            v.y += jumpPower * System.Math.Abs(System.MathF.Sin(System.MathF.PI * jumps * e));
            return v;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return 2.70158f * t * t * t - 1.70158f * t * t;
                case Ease.OutSine:
                    return System.MathF.Sin(t * System.MathF.PI / 2);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f)
                        return 7.5625f * t * t;
                    if (t < 2 / 2.75f)
                        return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f)
                        return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    /// <summary>
    /// Runs the tweens each frame, from an object kept across scene loads.
    /// </summary>
    public class DOTweenComponent : MonoBehaviour
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static Tween Add(Tween tween)
        {
            if (!runner)
            {
                runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
                DontDestroyOnLoad(runner.gameObject);
            }
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (var tween in tweens.ToList())
            {
                if (!tween.Step(Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To(Component target, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 to, float duration)
        {
            return DOTweenComponent.Add(new Tween { target = target, get = get, set = set, to = to, duration = duration });
        }

        public static Tween DOLocalMove(this Transform t, Vector3 to, float duration) => To(t, () => t.localPosition, v => t.localPosition = v, to, duration);
        public static Tween DOLocalMoveX(this Transform t, float to, float duration) => To(t, () => t.localPosition, v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(to, 0), duration);
        public static Tween DOLocalMoveY(this Transform t, float to, float duration) => To(t, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0, to), duration);
        public static Tween DOScale(this Transform t, Vector3 to, float duration) => To(t, () => t.localScale, v => t.localScale = v, to, duration);
        public static Tween DOScale(this Transform t, float to, float duration) => t.DOScale(new Vector3(to, to, to), duration);
        public static Tween DOScaleX(this Transform t, float to, float duration) => To(t, () => t.localScale, v => t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z), new Vector3(to, 0), duration);
        public static Tween DOScaleY(this Transform t, float to, float duration) => To(t, () => t.localScale, v => t.localScale = new Vector3(t.localScale.x, v.y, t.localScale.z), new Vector3(0, to), duration);
        public static Tween DOFade(this SpriteRenderer r, float to, float duration) => To(r, () => new Vector3(r.color.a, 0), v => r.color.a = v.x, new Vector3(to, 0), duration);

        /// <summary>
        /// Moves to the end point while hopping jumps times, power high.
        /// </summary>
        public static Tween DOLocalJump(this Transform t, Vector3 to, float power, int jumps, float duration)
        {
            var tween = t.DOLocalMove(to, duration);
            tween.jumpPower = power;
            tween.jumps = jumps;
            return tween;
        }

        /// <summary>
        /// Pauses the target's running tweens.
        /// </summary>
        public static void DOPause(this Component target)
        {
            // Pausing has no counterpart in this stub. DOTween can resume paused tweens with
            // DOPlay or DOTogglePause; here a paused tween never moves again.
            DOTweenComponent.tweens.Where(tween => tween.target == target).ToList().ForEach(tween => tween.paused = true);
        }
    }

    /// <summary>
    /// A move set up on an object: DOPlayById moves it to endValue over duration.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id;
        public Vector3 endValue;
        public float duration;
        Vector3 origin;
        Tween tween;

        void Awake()
        {
            origin = transform.localPosition;
        }

        IEnumerable<DOTweenAnimation> Animations() => gameObject.components.OfType<DOTweenAnimation>();

        public void DOPlayById(string id)
        {
            foreach (var a in Animations().Where(a => a.id == id))
            {
                a.tween = transform.DOLocalMove(a.endValue, a.duration);
            }
        }

        /// <summary>
        /// Stops the animations and puts the object back where it stood when they were set up.
        /// </summary>
        public void DORewind()
        {
            foreach (var a in Animations())
            {
                DOTweenComponent.tweens.Remove(a.tween);
                transform.localPosition = a.origin;
            }
        }
    }
}
