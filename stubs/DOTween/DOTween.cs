// A small working replacement for DOTween (DG.Tweening), not DOTween itself: tweens that move a
// transform in a straight line, found by id, advanced every frame by a hidden behaviour by
// Time.deltaTime times DOTween.timeScale.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        public static float timeScale = 1;

        public static void Play(object id)
        {
            foreach (var tween in WithId(id))
                tween.playing = true;
        }

        public static void Pause(object id)
        {
            foreach (var tween in WithId(id))
                tween.playing = false;
        }

        /// <summary>Rewinds to the start, then plays.</summary>
        public static void Restart(object id, bool includeDelay = true)
        {
            foreach (var tween in WithId(id))
            {
                tween.Goto(0);
                tween.playing = true;
            }
        }

        public static bool IsTweenPlaying(object id) => WithId(id).Any(tween => tween.playing);

        private static IEnumerable<Tweener> WithId(object id) => tweens.Where(tween => Equals(tween.id, id));
    }

    public class Tweener
    {
        internal object id;
        internal bool playing = true;
        private readonly Transform target;
        private readonly Vector3 from, to;
        private readonly float duration;
        private float elapsed;

        internal Tweener(Transform target, Vector3 to, float duration)
        {
            this.target = target;
            from = target.position;
            this.to = to;
            this.duration = duration;
        }

        public Tweener SetId(object id)
        {
            this.id = id;
            return this;
        }

        /// <summary>A finished tween stays at its end.</summary>
        internal void Goto(float time)
        {
            elapsed = Math.Min(time, duration);
            // The move is linear here; real DOTween eases with OutQuad by default, so it covers
            // more of the way early on.
            target.position = Vector3.Lerp(from, to, elapsed / duration);
        }

        internal void Advance(float seconds)
        {
            // A finished tween stays listed and counts as playing here, while DOTween by default
            // kills it on completion, after which calls by id find nothing.
            if (playing)
                Goto(elapsed + seconds);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            if (DOTween.tweens.Count == 0)
                new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            var tween = new Tweener(target, endValue, duration);
            DOTween.tweens.Add(tween);
            return tween;
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            foreach (var tween in DOTween.tweens)
                tween.Advance(Time.deltaTime * DOTween.timeScale);
        }
    }
}
