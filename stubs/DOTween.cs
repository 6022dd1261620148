// Stand-in for DOTween: DOMove on a Transform, moved by the frame loop, with onComplete.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        public TweenCallback onComplete;
        internal Transform target;
        internal Vector3 from;
        internal Vector3 to;
        internal float duration;
        internal float elapsed;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener {target = target, from = target.position, to = endValue, duration = duration};
            Tweens.running.Add(t);
            return t;
        }
    }

    internal static class Tweens
    {
        internal static readonly List<Tweener> running = new List<Tweener>();

        internal static void update(float deltaTime)
        {
            foreach (Tweener t in running.ToArray())
            {
                // A tween whose target is gone is killed without its callback.
                if (t.target == null)
                {
                    running.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                float k = t.duration <= 0 ? 1 : Mathf.Min(1, t.elapsed / t.duration);
                // The motion is linear, whereas DOTween's default ease is OutQuad; mid-tween
                // positions differ, the end position does not.
                t.target.position = t.from + (t.to - t.from) * k;
                if (k >= 1)
                {
                    running.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }

        internal static void clear()
        {
            running.Clear();
        }
    }
}
