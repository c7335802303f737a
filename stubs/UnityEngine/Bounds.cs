// Stand-in for UnityEngine's Bounds (Unity is not here): written from the game's callers.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 centre;
        private Vector3 half;

        public Bounds(Vector3 center, Vector3 size)
        {
            centre = center;
            half = size * 0.5f;
        }

        public Vector3 center => centre;
        public Vector3 size => half * 2f;
        public Vector3 min => centre - half;
        public Vector3 max => centre + half;

        public bool Contains(Vector3 p) => Intersects(new Bounds(p, Vector3.zero));

        public bool Intersects(Bounds o)
        {
            Vector3 a = min - o.max;
            Vector3 b = max - o.min;
            return a.x <= 0f && a.y <= 0f && a.z <= 0f && b.x >= 0f && b.y >= 0f && b.z >= 0f;
        }

        public void Encapsulate(Vector3 p) => Encapsulate(new Bounds(p, Vector3.zero));

        public void Encapsulate(Bounds o)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            Vector3 olo = o.min;
            Vector3 ohi = o.max;
            lo = new Vector3(Math.Min(lo.x, olo.x), Math.Min(lo.y, olo.y), Math.Min(lo.z, olo.z));
            hi = new Vector3(Math.Max(hi.x, ohi.x), Math.Max(hi.y, ohi.y), Math.Max(hi.z, ohi.z));
            half = (hi - lo) * 0.5f;
            centre = lo + half;
        }

        public float SqrDistance(Vector3 p)
        {
            Vector3 d = p - centre;
            Vector3 outside = new Vector3(Math.Max(Math.Abs(d.x) - half.x, 0f), Math.Max(Math.Abs(d.y) - half.y, 0f), Math.Max(Math.Abs(d.z) - half.z, 0f));
            return outside.sqrMagnitude;
        }
    }
}
