// Stand-in for the ManagedSteam wrapper and the Steam client behind it: stats, achievements and
// leaderboards live in memory, in the instance that Steam.Initialize returns.
using System;
using System.Collections.Generic;
using ManagedSteam.SteamTypes;

namespace ManagedSteam
{
    public class Steam
    {
        private Stats mStats = new Stats();

        /// <summary>Raised when a callback handler throws during Update.</summary>
        public event Action<Exception> ExceptionThrown;

        public Stats Stats
        {
            get { return mStats; }
        }

        /// <summary>True: the program was not started by Steam.</summary>
        public static bool RestartAppIfNecessary(uint appId)
        {
            return true;
        }

        /// <summary>Always succeeds; each call gives a fresh client with nothing stored.</summary>
        public static Steam Initialize()
        {
            return new Steam();
        }

        /// <summary>Dispatches the results of the requests made since the last call.</summary>
        public void Update()
        {
            try
            {
                mStats.DispatchResults();
            }
            catch (Exception e)
            {
                if (ExceptionThrown == null)
                {
                    throw;
                }
                ExceptionThrown(e);
            }
        }

        public void ReleaseManagedResources()
        {
        }

        public void Shutdown()
        {
        }
    }

    public class Stats
    {
        private Dictionary<string, int> mStats = new Dictionary<string, int>();
        private HashSet<string> mAchievements = new HashSet<string>();
        private List<string> mLeaderboardNames = new List<string>();
        private Dictionary<ulong, int> mScores = new Dictionary<ulong, int>();
        private List<string> mPendingFinds = new List<string>();

        public event Action<CallbackStructures.LeaderboardFindResult, bool> LeaderboardFindResult;

        public StatsGetStatIntResult GetStatInt(string name)
        {
            int value;
            mStats.TryGetValue(name, out value);
            return new StatsGetStatIntResult { IntValue = value, Result = true };
        }

        public bool SetStat(string name, int value)
        {
            mStats[name] = value;
            return true;
        }

        public bool SetAchievement(string name)
        {
            mAchievements.Add(name);
            return true;
        }

        /// <summary>Whether the achievement has been set.</summary>
        public bool GetAchievement(string name)
        {
            return mAchievements.Contains(name);
        }

        public bool StoreStats()
        {
            return true;
        }

        /// <summary>The result reaches LeaderboardFindResult at the next Steam.Update.</summary>
        public void FindLeaderboard(string name)
        {
            mPendingFinds.Add(name);
        }

        public void UploadLeaderboardScore(SteamLeaderboard leaderboard, LeaderboardUploadScoreMethod method, int score, int[] details)
        {
            mScores[leaderboard.Handle] = score;
        }

        /// <summary>The score stored on the named leaderboard, or null when none was uploaded.</summary>
        public int? GetLeaderboardScore(string name)
        {
            int score;
            int index = mLeaderboardNames.IndexOf(name);
            if (index >= 0 && mScores.TryGetValue((ulong)index + 1, out score))
            {
                return score;
            }
            return null;
        }

        internal void DispatchResults()
        {
            List<string> names = new List<string>(mPendingFinds);
            mPendingFinds.Clear();
            foreach (string name in names)
            {
                if (!mLeaderboardNames.Contains(name))
                {
                    mLeaderboardNames.Add(name);
                }
                SteamLeaderboard leaderboard = new SteamLeaderboard((ulong)mLeaderboardNames.IndexOf(name) + 1);
                if (LeaderboardFindResult != null)
                {
                    LeaderboardFindResult(new CallbackStructures.LeaderboardFindResult { Leaderboard = leaderboard }, false);
                }
            }
        }
    }

    public struct StatsGetStatIntResult
    {
        public int IntValue;
        public bool Result;
    }
}

namespace ManagedSteam
{
    /// <summary>A class, not a namespace: the scripts name its types through `using ManagedSteam;`.</summary>
    public static class CallbackStructures
    {
        public struct LeaderboardFindResult
        {
            public SteamLeaderboard Leaderboard;
        }
    }
}

namespace ManagedSteam.SteamTypes
{
    public struct SteamLeaderboard
    {
        public readonly ulong Handle;

        public SteamLeaderboard(ulong handle)
        {
            Handle = handle;
        }
    }

    public enum LeaderboardUploadScoreMethod
    {
        ForceUpdate
    }
}

namespace ManagedSteam.Exceptions
{
    public class AlreadyLoadedException : Exception
    {
    }

    public class SteamInitializeFailedException : Exception
    {
    }

    public class SteamInterfaceInitializeFailedException : Exception
    {
    }
}
