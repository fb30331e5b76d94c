// Stands in for the Facebook SDK for Unity: initialisation, sign-in of one local user, and shares.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Reaches no network. Init always succeeds. A login signs in the machine's user: the id and
    /// token are made from Environment.UserName, the permissions are those asked for. A share is
    /// reported done without going anywhere. Callbacks run at once.
    /// </summary>
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string userName = Environment.UserName;
            AccessToken.CurrentAccessToken = new AccessToken("local-token-" + userName, "local-" + userName, permissions ?? new string[0]);
            if (callback != null)
            {
                callback(new Result(string.Format("{{\"user_id\":\"{0}\"}}", AccessToken.CurrentAccessToken.UserId), null, AccessToken.CurrentAccessToken));
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Shared(contentURL, callback);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Shared(link, callback);
        }

        private static void Shared(Uri link, FacebookDelegate<IShareResult> callback)
        {
            if (callback != null)
            {
                callback(new Result(string.Format("{{\"shared\":\"{0}\"}}", link), null, null));
            }
        }

        public static class Mobile
        {
            /// <summary>
            /// Hands back the current token, or an error while nobody is signed in.
            /// </summary>
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                AccessToken token = AccessToken.CurrentAccessToken;
                if (callback != null)
                {
                    callback(token != null
                        ? new Result(string.Format("{{\"user_id\":\"{0}\"}}", token.UserId), null, token)
                        : new Result(null, "Not logged in", null));
                }
            }
        }
    }
}
