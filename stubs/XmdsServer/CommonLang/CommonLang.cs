// Stand-in for the XMDS game server (engine library CommonLang): only what the SydeTix scripts call.
using System;

namespace CommonLang
{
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
