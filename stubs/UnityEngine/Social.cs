// Stand-in for Unity's Social API (a sign-in service; Unity is not here): the local user is not signed in until
// Authenticate, which signs in a local user with no image; scores and progress are answered with success.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        Texture2D image { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // The scripts only name this namespace.
    public static class GameCenterPlatform
    {
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; internal set; } = new LocalUser();

        internal class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public Texture2D image
            {
                get { return null; }
            }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback(true);
        }
    }
}
