// Stand-in for DOTween's shortcuts on a Transform (DG.Tweening): each tween moves its value from where it is to the
// target over its duration as the engine's frames pass; a shake moves it by random offsets within its strength and
// leaves it where it began. Not DOTween's code.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Engine.Run(null, null, Tween(target.localScale, endValue, duration, v => target.localScale = v));
        }

        public static void DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Engine.Run(null, null, Tween(target.position, endValue, duration, v => target.position = v));
        }

        public static void DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Engine.Run(null, null, Shake(target, duration, strength, fadeOut));
        }

        static IEnumerator Tween(Vector3 from, Vector3 to, float duration, Action<Vector3> set)
        {
            for (float t = Time.deltaTime; ; t += Time.deltaTime)
            {
                yield return null;
                set(from + (to - from) * Math.Min(t / duration, 1));
                if (t >= duration)
                    yield break;
            }
        }

        static IEnumerator Shake(Transform target, float duration, float strength, bool fadeOut)
        {
            Vector3 _start = target.position;
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                float _strength = fadeOut ? strength * (1 - t / duration) : strength;
                target.position = _start + new Vector3(UnityEngine.Random.Range(-_strength, _strength), UnityEngine.Random.Range(-_strength, _strength), 0);
                yield return null;
            }
            target.position = _start;
        }
    }
}
