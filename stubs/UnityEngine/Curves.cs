// Stand-in for UnityEngine.Gradient and UnityEngine.AnimationCurve (Unity engine): colour keys and linear keyframes.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    // Blends linearly between keys; a new gradient is plain white.
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            return new Color(AnimationCurve.Linear(colorKeys, k => k.time, k => k.color.r, time, 1f),
                AnimationCurve.Linear(colorKeys, k => k.time, k => k.color.g, time, 1f),
                AnimationCurve.Linear(colorKeys, k => k.time, k => k.color.b, time, 1f),
                AnimationCurve.Linear(alphaKeys, k => k.time, k => k.alpha, time, 1f));
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
    }

    // Evaluates straight lines between keys and holds the end values outside them.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public int length { get { return keys == null ? 0 : keys.Length; } }

        public float Evaluate(float time)
        {
            return Linear(keys, k => k.time, k => k.value, time, 0f);
        }

        // The value at time on straight lines between keys in any order, the end values outside them; none gives empty.
        internal static float Linear<T>(T[] keys, Func<T, float> timeOf, Func<T, float> valueOf, float time, float empty)
        {
            if (keys == null || keys.Length == 0)
            {
                return empty;
            }
            T[] sorted = keys.OrderBy(timeOf).ToArray();
            if (time <= timeOf(sorted[0]))
            {
                return valueOf(sorted[0]);
            }
            for (int i = 1; i < sorted.Length; i++)
            {
                if (time < timeOf(sorted[i]))
                {
                    T a = sorted[i - 1], b = sorted[i];
                    return Mathf.Lerp(valueOf(a), valueOf(b), (time - timeOf(a)) / (timeOf(b) - timeOf(a)));
                }
            }
            return valueOf(sorted[sorted.Length - 1]);
        }
    }
}
