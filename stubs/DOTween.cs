// Stand-in for DOTween: the shortcuts UIAnim calls. A tween moves its value linearly over its
// duration in the frame loop and calls onComplete at the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
    }

    public class Tweener : Tween
    {
        internal UnityEngine.Object m_Target;
        internal float m_Duration, m_Elapsed;
        internal Action<float> m_Apply;
    }

    /// <summary>The component that steps the tweens every frame, made on first use.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_Instance;
        static readonly List<Tweener> s_Tweens = new List<Tweener>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            if (!s_Instance)
            {
                s_Tweens.Clear();
                s_Instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            Tweener t = new Tweener { m_Target = target, m_Duration = duration, m_Apply = apply };
            s_Tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (Tweener t in s_Tweens.ToArray())
            {
                if (!t.m_Target)
                {
                    s_Tweens.Remove(t);
                    continue;
                }
                t.m_Elapsed += Time.deltaTime;
                // Progress runs linearly here, while DOTween's tweens use an OutQuad ease by
                // default, so the values midway differ from the library's. Only the start and end
                // values agree.
                float k = t.m_Duration <= 0 ? 1 : Mathf.Clamp01(t.m_Elapsed / t.m_Duration);
                t.m_Apply(k);
                if (k < 1) continue;
                s_Tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return DOTweenComponent.Add(target, duration, k => target.localPosition = Vector3.Lerp(from, endValue, k));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTweenComponent.Add(target, duration, k => target.localScale = Vector3.Lerp(from, endValue, k));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = target.color.a;
            return DOTweenComponent.Add(target, duration, k =>
            {
                Color c = target.color;
                c.a = Mathf.Lerp(from, endValue, k);
                target.color = c;
            });
        }
    }
}
