// Stand-in for the XMDS game server (engine library CommonLang): only what the SydeTix scripts call.
using System;
using System.Collections.Generic;

namespace CommonLang.Vector
{
    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
    }
}

namespace CommonLang
{
    /// <summary>A dictionary whose Get answers the default for a missing key.</summary>
    public class HashMap<K, V> : Dictionary<K, V>
    {
        public void Put(K key, V value) { this[key] = value; }

        public V Get(K key)
        {
            V v;
            return TryGetValue(key, out v) ? v : default(V);
        }
    }

    public static class TimeUtil
    {
        public static long GetTimestampMS() { return CUtils.localTimeMS; }
    }

    public static class CUtils
    {
        /// <summary>The game clock in ms; the zone advances it.</summary>
        public static long localTimeMS;

        public static int CastInt(float v) { return (int)v; }
    }

    public static class CMath
    {
        /// <summary>Whether (x, y) lies in the circle of radius r around (cx, cy).</summary>
        public static bool includeRoundPoint(float cx, float cy, float r, float x, float y)
        {
            float dx = x - cx, dy = y - cy;
            return dx * dx + dy * dy <= r * r;
        }

        /// <summary>Whether two circles meet.</summary>
        public static bool intersectRound(float x1, float y1, float r1, float x2, float y2, float r2)
        {
            float dx = x2 - x1, dy = y2 - y1, r = r1 + r2;
            return dx * dx + dy * dy <= r * r;
        }
    }

    public static class ListObjectPool<T>
    {
        public class AutoReleaseList : List<T>, IDisposable
        {
            public void Dispose() { Clear(); }
        }

        public static AutoReleaseList AllocAutoRelease() { return new AutoReleaseList(); }
    }

    /// <summary>A countdown: Update returns true once its total time has passed.</summary>
    public class TimeExpire<T>
    {
        private int mTotal;
        private int mPass;

        public TimeExpire(int totalTimeMS) { mTotal = totalTimeMS; }

        public int TotalTimeMS { get { return mTotal; } }
        public int PassTimeMS { get { return mPass; } }

        public bool Update(int intervalMS)
        {
            mPass = Math.Min(mTotal, mPass + intervalMS);
            return mPass >= mTotal;
        }

        public void Reset() { mPass = 0; }

        public void Reset(int totalTimeMS) { mTotal = totalTimeMS; mPass = 0; }
    }
}

namespace CommonLang.Property
{
    /// <summary>A description of an enum member or field for the editor.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DescAttribute : Attribute
    {
        public readonly string Desc;
        public DescAttribute(string desc) { Desc = desc; }
    }
}

namespace CommonLang.Log
{
    public class Logger
    {
        private readonly string mName;

        public Logger(string name) { mName = name; }

        public void Warn(string msg) { CommonAI.Zone.Instance.InstanceZone.Log("WARN " + mName + ": " + msg); }

        public void Error(string msg) { CommonAI.Zone.Instance.InstanceZone.Log("ERROR " + mName + ": " + msg); }
    }
}
