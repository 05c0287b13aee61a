// Small working replacement of the DOTween calls the game makes (namespace DG.Tweening): DOMove,
// DOMoveX, DOMoveY and DOScale on Transform, DOFade on Image. A tween moves its target linearly
// each frame through the engine's own frame loop (a hidden component, as DOTween itself does) and
// calls its callback once at the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear }

    public class Tween
    {
        internal Component target;
        internal float duration, elapsed;
        internal bool unscaled;
        internal Action<float> apply;
        Action onComplete;

        public Tween SetEase(Ease ease) { return this; }

        // True: the tween runs on unscaled time, so it goes on while timeScale is 0.
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        // Advances the tween; true once it has landed. Duration 0 lands on the next frame
        // whatever the time scale.
        internal bool Advance()
        {
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(t);
            if (t < 1)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Add(Component target, float duration, Action<float> apply)
        {
            if (instance == null)
            {
                instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            Tween tween = new Tween { target = target, duration = duration, apply = apply };
            instance.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (tween.target == null || tween.Advance())
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

        public static Tween DOMove(this Transform target, Vector3 end, float duration)
        {
            Vector3 start = target.position;
            return DOTweenComponent.Add(target, duration, t => target.position = start + (end - start) * t);
        }

        public static Tween DOMoveX(this Transform target, float end, float duration)
        {
            float start = target.position.x;
            return DOTweenComponent.Add(target, duration, t => target.position = new Vector3(Lerp(start, end, t), target.position.y, target.position.z));
        }

        public static Tween DOMoveY(this Transform target, float end, float duration)
        {
            float start = target.position.y;
            return DOTweenComponent.Add(target, duration, t => target.position = new Vector3(target.position.x, Lerp(start, end, t), target.position.z));
        }

        public static Tween DOScale(this Transform target, Vector3 end, float duration)
        {
            Vector3 start = target.localScale;
            return DOTweenComponent.Add(target, duration, t => target.localScale = start + (end - start) * t);
        }

        public static Tween DOScale(this Transform target, float end, float duration)
        {
            return target.DOScale(new Vector3(end, end, end), duration);
        }

        public static Tween DOFade(this Image target, float end, float duration)
        {
            float start = target.color.a;
            return DOTweenComponent.Add(target, duration, t => target.color.a = Lerp(start, end, t));
        }
    }
}
