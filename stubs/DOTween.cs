// Stand-in for DOTween (DG.Tweening): DORotate and DOKill on a transform, driven by the engine's
// frames over game time.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode { FastBeyond360 }

    public static class DOTweenShortcuts
    {
        internal class Tween
        {
            public Transform target;
            public Vector3 from, to;
            public float duration, elapsed;
        }
        internal static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>Turns eulerAngles from where they are to end over duration; FastBeyond360 turns
        /// the whole difference, with no short way round.</summary>
        public static void DORotate(this Transform target, Vector3 end, float duration, RotateMode mode) =>
            tweens.Add(new Tween { target = target, from = target.eulerAngles, to = end, duration = duration });

        /// <summary>Removes the target's tweens, complete puts them at their end first.</summary>
        public static void DOKill(this Transform target, bool complete)
        {
            foreach (Tween t in tweens.FindAll(t => t.target == (Object)target))
            {
                if (complete) target.eulerAngles = t.to;
                tweens.Remove(t);
            }
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += dt;
                float k = t.duration <= 0 ? 1 : System.Math.Min(1, t.elapsed / t.duration);
                t.target.eulerAngles = t.from + (t.to - t.from) * k;
                if (k >= 1) tweens.Remove(t);
            }
        }
    }
}
