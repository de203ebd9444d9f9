// Stand-in for DOTween (DG.Tweening): tweens that advance with the frame loop's game time, ease out,
// reach their end value and then call OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration, elapsed;
        internal Action<float> apply;
        TweenCallback onComplete;

        public bool IsPlaying()
        {
            return DOTween.tweens.Contains(this);
        }

        public void Kill()
        {
            DOTween.tweens.Remove(this);
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal void Update(float deltaTime)
        {
            elapsed += deltaTime;
            float t = duration > 0 ? Math.Min(elapsed / duration, 1) : 1;
            apply(t * (2 - t));
            if (t >= 1)
            {
                Kill();
                onComplete?.Invoke();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static void KillAll()
        {
            tweens.Clear();
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                tween.Update(deltaTime);
            }
        }

        internal static Tween To(float duration, Action<float> apply)
        {
            var tween = new Tween { duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            // The start value is read when the tween is made, here and in the two shortcuts below.
            // DOTween instead reads it when the tween starts on its first update, so a change made
            // in between is overwritten here.
            Vector3 start = target.localPosition;
            return DOTween.To(duration, t => target.localPosition = Vector3.Lerp(start, endValue, t));
        }

        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return target.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);
        }

        public static Tween DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = target.localRotation;
            return DOTween.To(duration, t => target.localRotation = Quaternion.Slerp(start, endValue, t));
        }

        public static Tween DOScaleY(this Transform target, float endValue, float duration)
        {
            float start = target.localScale.y;
            return DOTween.To(duration, t => target.localScale = new Vector3(target.localScale.x, start + (endValue - start) * t, target.localScale.z));
        }
    }
}
