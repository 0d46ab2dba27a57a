// Small working replacement of the DOTween calls the scripts make (not DOTween itself): linear
// tweens over game time, advanced once a frame by a hidden runner object in the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    /// <summary>
    /// Waits out its delay, takes its start value then, and reaches the end value exactly after
    /// its duration. It ends when killed or when its object is destroyed.
    /// </summary>
    public class Tween
    {
        internal Object target;
        internal float duration;
        internal float delay;
        internal double created = Engine.Now;
        internal object id;
        internal Action begin;
        internal Action<float> step;
        bool started;

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween SetId(object id)
        {
            this.id = id;
            return this;
        }

        /// <summary>Moves the tween on to the present time; true once it has ended.</summary>
        internal bool Advance()
        {
            double elapsed = Engine.Now - created - delay;
            if (target == null)
            {
                return true;
            }
            if (elapsed <= 1e-6)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            float progress = (float)Math.Min(1, (elapsed + 1e-6) / duration);
            step(progress);
            return progress >= 1;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static GameObject runner;

        /// <summary>Ends every live tween with that id where it stands.</summary>
        public static void Kill(object id)
        {
            tweens.RemoveAll(t => Equals(t.id, id));
        }

        internal static Tween To<T>(Object target, float duration, Func<T> get, Action<T> set, Func<T, float, T> at)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]", typeof(Runner));
            }
            T from = default;
            Tween tween = new Tween { target = target, duration = duration, begin = () => from = get(), step = p => set(at(from, p)) };
            tweens.Add(tween);
            return tween;
        }

        class Runner : MonoBehaviour
        {
            void Update()
            {
                tweens.RemoveAll(t => t.Advance());
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float from, float to, float p) => p < 1 ? from + (to - from) * p : to;

        static Quaternion Toward(Quaternion from, Quaternion to, float p)
        {
            float k = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w < 0 ? -p : p;
            return p < 1 ? new Quaternion(from.x * (1 - p) + to.x * k, from.y * (1 - p) + to.y * k, from.z * (1 - p) + to.z * k, from.w * (1 - p) + to.w * k).Normalized() : to;
        }

        public static Tween DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => DOTween.To(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), (from, p) => Lerp(from, endValue, p));

        public static Tween DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => DOTween.To(t, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), (from, p) => Lerp(from, endValue, p));

        public static Tween DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => DOTween.To(t, duration, () => t.localPosition.x, x => t.localPosition.x = x, (from, p) => Lerp(from, endValue, p));

        public static Tween DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => DOTween.To(t, duration, () => t.localPosition.y, y => t.localPosition.y = y, (from, p) => Lerp(from, endValue, p));

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
            => DOTween.To(t, duration, () => t.localScale, s => t.localScale = s, (from, p) => p < 1 ? Vector3.Lerp(from, endValue, p) : endValue);

        /// <summary>Turns to that world rotation.</summary>
        public static Tween DORotate(this Transform t, Vector3 endValue, float duration)
            => DOTween.To(t, duration, () => t.rotation, r => t.rotation = r, (from, p) => Toward(from, Quaternion.Euler(endValue), p));

        /// <summary>LocalAxisAdd turns by that much more about the object's own axes.</summary>
        public static Tween DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
            => DOTween.To(t, duration, () => t.localRotation, r => t.localRotation = r,
                (from, p) => mode == RotateMode.LocalAxisAdd ? from * Quaternion.Euler(endValue * p) : Toward(from, Quaternion.Euler(endValue), p));

        /// <summary>The scale swings about its start by up to the punch and comes back to it.</summary>
        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => DOTween.To(t, duration, () => t.localScale, s => t.localScale = s, (from, p) => from + punch * (float)((1 - p) * Math.Sin(p * vibrato * Math.PI)));

        public static Tween DOFade(this SpriteRenderer renderer, float endValue, float duration)
            => DOTween.To(renderer, duration, () => renderer.color.a, a => renderer.color.a = a, (from, p) => Lerp(from, endValue, p));

        public static Tween DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
            => DOTween.To(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), (from, p) => Lerp(from, endValue, p));
    }
}
