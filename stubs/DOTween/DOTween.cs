// Stand-in for DOTween: Ease, Tween, TweenCallback, RotateMode and the DORotate, DOColor and
// DOKill shortcuts. Tweens advance each frame by the frame's time through an updater object of the
// stand-in's own, end exactly on their end values and then call OnComplete once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuint,
        INTERNAL_Zero,
        INTERNAL_Custom
    }

    public enum RotateMode
    {
        LocalAxisAdd
    }

    public delegate void TweenCallback();

    public class Tween
    {
        private readonly float duration;
        private readonly Action<float> apply;
        private readonly int startFrame = Time.frameCount;
        internal object target;
        private float elapsed;
        private Ease ease = Ease.OutQuint;
        private TweenCallback onComplete;

        internal Tween(float duration, Action<float> apply)
        {
            this.duration = duration;
            this.apply = apply;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Starts in the frame after the one it was made in; true once complete.</summary>
        internal bool Advance(float deltaTime)
        {
            if (Time.frameCount <= startFrame)
            {
                return false;
            }
            elapsed += deltaTime;
            if (elapsed < duration)
            {
                float t = elapsed / duration;
                apply(ease == Ease.OutQuint ? 1 - (float)Math.Pow(1 - t, 5) : t);
                return false;
            }
            apply(1);
            onComplete?.Invoke();
            return true;
        }
    }

    public static class ShortcutExtensions
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static Updater updater;

        private class Updater : MonoBehaviour
        {
            private void Update()
            {
                foreach (var tween in tweens.ToArray())
                {
                    if (tween.Advance(Time.deltaTime))
                    {
                        tweens.Remove(tween);
                    }
                }
            }

            private void OnDestroy() => tweens.Clear();
        }

        private static Tween Add(object target, float duration, Action<float> apply)
        {
            if (!updater)
            {
                updater = new GameObject("[DOTween]").AddComponent<Updater>();
            }
            var tween = new Tween(duration, apply) { target = target };
            tweens.Add(tween);
            return tween;
        }

        /// <summary>LocalAxisAdd: the end rotation is the start one turned by those Euler angles about the transform's own axes.</summary>
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            var start = target.localRotation;
            return Add(target, duration, share => target.localRotation = start * Quaternion.Euler(endValue * share));
        }

        public static Tween DOColor(this Material target, Color endValue, float duration)
        {
            var start = target.color;
            return Add(target, duration, share => target.color = share >= 1 ? endValue : Color.Lerp(start, endValue, share));
        }

        /// <summary>Stops the target's tweens where they are, without calling their OnComplete.</summary>
        public static void DOKill(this Transform target) => tweens.RemoveAll(tween => tween.target == (object)target);
    }
}
