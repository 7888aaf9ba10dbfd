// Stand-in for UnityEngine AnimationCurve and Keyframe (linear between keys), not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        private readonly List<Keyframe> points = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            foreach (var k in keys) AddKey(k.time, k.value);
        }

        // Inserts in time order and returns the key's index (-1 if a key already has that time, as in Unity).
        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < points.Count && points[i].time < time) i++;
            if (i < points.Count && points[i].time == time) return -1;
            points.Insert(i, new Keyframe(time, value));
            return i;
        }

        // Linear between keys (Unity eases with tangents; this stand-in does not), clamped outside them.
        public float Evaluate(float time)
        {
            if (points.Count == 0) return 0;
            if (time <= points[0].time) return points[0].value;
            for (int i = 1; i < points.Count; i++)
            {
                Keyframe a = points[i - 1], b = points[i];
                if (time <= b.time) return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
            }
            return points[points.Count - 1].value;
        }
    }
}
