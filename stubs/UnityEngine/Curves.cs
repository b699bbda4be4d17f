// Stand-in for UnityEngine.Gradient and UnityEngine.AnimationCurve (Unity engine): colour keys and linear keyframes.
using System;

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
            Color c = Color.white;
            if (colorKeys != null && colorKeys.Length > 0)
            {
                GradientColorKey[] keys = (GradientColorKey[])colorKeys.Clone();
                Array.Sort(keys, (p, q) => p.time.CompareTo(q.time));
                c = keys[0].color;
                if (time >= keys[keys.Length - 1].time)
                {
                    c = keys[keys.Length - 1].color;
                }
                else
                {
                    for (int i = 1; i < keys.Length; i++)
                    {
                        if (time < keys[i].time)
                        {
                            if (time > keys[i - 1].time)
                            {
                                float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                                c = Color.Lerp(keys[i - 1].color, keys[i].color, t);
                            }
                            else
                            {
                                c = keys[i - 1].color;
                            }
                            break;
                        }
                    }
                }
            }
            float alpha = 1f;
            if (alphaKeys != null && alphaKeys.Length > 0)
            {
                GradientAlphaKey[] keys = (GradientAlphaKey[])alphaKeys.Clone();
                Array.Sort(keys, (p, q) => p.time.CompareTo(q.time));
                alpha = keys[0].alpha;
                if (time >= keys[keys.Length - 1].time)
                {
                    alpha = keys[keys.Length - 1].alpha;
                }
                else
                {
                    for (int i = 1; i < keys.Length; i++)
                    {
                        if (time < keys[i].time)
                        {
                            if (time > keys[i - 1].time)
                            {
                                float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                                alpha = Mathf.Lerp(keys[i - 1].alpha, keys[i].alpha, t);
                            }
                            else
                            {
                                alpha = keys[i - 1].alpha;
                            }
                            break;
                        }
                    }
                }
            }
            c.a = alpha;
            return c;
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
            if (length == 0)
            {
                return 0f;
            }
            Keyframe[] sorted = (Keyframe[])keys.Clone();
            Array.Sort(sorted, (p, q) => p.time.CompareTo(q.time));
            if (time <= sorted[0].time)
            {
                return sorted[0].value;
            }
            for (int i = 1; i < sorted.Length; i++)
            {
                if (time < sorted[i].time)
                {
                    Keyframe a = sorted[i - 1], b = sorted[i];
                    return Mathf.LerpUnclamped(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return sorted[sorted.Length - 1].value;
        }
    }
}
