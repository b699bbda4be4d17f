// Stand-in for Steamworks.NET (the Steam client API): achievements and int stats kept in memory;
// StoreStats queues a UserAchievementStored_t per newly set achievement and SteamAPI.RunCallbacks
// delivers queued results to Callback<T>.Create handlers. No Steam client or server is contacted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public static explicit operator uint(AppId_t that)
        {
            return that.m_AppId;
        }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        // An app's game id: the app id in the low 24 bits, type "app" (0) above it.
        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId & 0xFFFFFFul;
        }

        public static explicit operator ulong(CGameID that)
        {
            return that.m_GameID;
        }
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public static class SteamUtils
    {
        // A fixed id for the stand-in (480 is Steam's public test app).
        public static AppId_t GetAppID()
        {
            return new AppId_t(480);
        }
    }

    public static class SteamAPI
    {
        private static readonly Queue<Action> queued = new Queue<Action>();

        static SteamAPI()
        {
            PlayerLoop.onReset += () => queued.Clear();
        }

        internal static void Enqueue<T>(T result)
        {
            queued.Enqueue(() => Callback<T>.Dispatch(result));
        }

        // Delivers every queued result to the handlers registered for its type.
        public static void RunCallbacks()
        {
            int count = queued.Count;
            for (int i = 0; i < count && queued.Count > 0; i++)
            {
                queued.Dequeue()();
            }
        }
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> registered = new List<Callback<T>>();
        private readonly DispatchDelegate func;

        static Callback()
        {
            PlayerLoop.onReset += () => registered.Clear();
        }

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        // Stays registered until the world is reset.
        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        internal static void Dispatch(T result)
        {
            foreach (Callback<T> callback in registered.ToArray())
            {
                callback.func(result);
            }
        }
    }

    public static class SteamUserStats
    {
        private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        private static readonly List<string> setSinceStore = new List<string>();

        static SteamUserStats()
        {
            PlayerLoop.onReset += () =>
            {
                achievements.Clear();
                stats.Clear();
                setSinceStore.Clear();
            };
        }

        public static bool SetAchievement(string pchName)
        {
            if (!achievements.TryGetValue(pchName, out bool achieved) || !achieved)
            {
                achievements[pchName] = true;
                setSinceStore.Add(pchName);
            }
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        // A stat never set reads 0.
        public static bool GetStat(string pchName, out int pData)
        {
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            stats[pchName] = nData;
            return true;
        }

        // Queues one UserAchievementStored_t (a full unlock: max progress 0) per achievement set
        // since the last store.
        public static bool StoreStats()
        {
            ulong gameId = (ulong)new CGameID(SteamUtils.GetAppID());
            foreach (string name in setSinceStore)
            {
                SteamAPI.Enqueue(new UserAchievementStored_t
                {
                    m_nGameID = gameId,
                    m_rgchAchievementName = name,
                    m_nCurProgress = 0,
                    m_nMaxProgress = 0
                });
            }
            setSinceStore.Clear();
            return true;
        }
    }
}
