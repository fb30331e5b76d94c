/*
 * Wraps the Facebook Unity SDK behind the IFacebookService base. The constructor starts SDK
 * initialization. The public login, logout and share calls check SDK state before calling FB, then
 * report outcomes through the base's Raise methods, which fire the public Action events. Results
 * arrive later in the callback methods, and each callback sorts its IResult into failed, cancelled
 * or succeeded. IsInitialized is set only in OnInitComplete, while the public methods check
 * FB.IsInitialized directly.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using BMG;

public class FacebookService : IFacebookService
{
    /// <summary>
    /// Receives every log line this class writes; SDK error details reach it but never the events.
    /// </summary>
    protected IServiceLogger logger;
    protected SharedInfoProfile profile;

    /// <summary>
    /// The only permission requested at login, and the one searched for in an existing token before
    /// refreshing.
    /// </summary>
    const string PUBLIC_PROFILE = "public_profile";
    const string PUBLISH_ACTIONS = "publish_actions";

    public FacebookService(SharedInfoProfile profile, IServiceLogger logger)
    {
        this.logger = logger;
        this.profile = profile;
        // Reports itself as supported at once; IsInitialized stays false until OnInitComplete sees
        // the SDK ready.
        IsSupported = true;
        Initialize();
    }

    /// <summary>
    /// The first call starts SDK init with OnInitComplete and OnHideUnity as callbacks. If the SDK
    /// is already up, as on a resume through OnHideUnity, it only logs an app activation.
    /// </summary>
    void Initialize()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(OnInitComplete, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Returns the SDK's current token directly, without checking initialization or login state.
    /// </summary>
    public override AccessToken GetAccessToken()
    {
        return AccessToken.CurrentAccessToken;
    }

    /// <summary>
    /// Takes one of three paths. If the SDK is not ready, it fires both the not-initialized and
    /// login-failed events. If the user is already logged in with public_profile, it refreshes the
    /// token instead of prompting. Otherwise it prompts for read permission and leaves reporting to
    /// OnLoginCallback.
    /// </summary>
    public override void Login()
    {
        if (FB.IsInitialized)
        {
            // The granted permissions are joined into one comma-separated string, which is
            // searched for the permission name as a substring.
            if (FB.IsLoggedIn && AccessToken.CurrentAccessToken.Permissions.ToCommaSeparateList().Contains(PUBLIC_PROFILE))
            {
                // The refresh result is handled inline. On success, the refreshed event fires
                // before login succeeded, so listeners see the new token string first.
                FB.Mobile.RefreshCurrentAccessToken(result =>
                {
                    if (result.AccessToken != null)
                    {
                        RaiseOnFacebookRefreshAccessTokenSucceeded(result.AccessToken.TokenString);
                        RaiseOnFacebookLoginSucceeded("Facebook login succeeded.");
                    }
                    else
                    {
                        // On failure, the refresh-failed and login-failed events both get the same
                        // message; the SDK error text goes only to the log.
                        logger.Log("Facebook is initialized and logged in but unable to refresh Facebook access token.");

                        if (!string.IsNullOrEmpty(result.Error))
                        {
                            logger.Log(String.Format("Error: {0}", result.Error));
                        }
                        RaiseOnFacebookRefreshAccessTokenFailed("Facebook is initialized and logged in but unable to refresh Facebook access token.");
                        RaiseOnFacebookLoginFailed("Facebook is initialized and logged in but unable to refresh Facebook access token.");
                    }
                }
                );
            }
            else
            {
                List<string> permissions = new List<string>();
                permissions.Add(PUBLIC_PROFILE);
                logger.Log("Calling Facebook LogInWithReadPermissions");
                // Only public_profile is requested; OnLoginCallback decides the outcome.
                FB.LogInWithReadPermissions(permissions, OnLoginCallback);
            }
        }
        else
        {
            logger.Log("Unable to login. Facebook is not initialized.");
            RaiseOnFacebookNotInitialized("Unable to login. Facebook is not initialized.");
            RaiseOnFacebookLoginFailed("Unable to login. Facebook is not initialized.");
        }
    }

    /// <summary>
    /// Calls FB.LogOut only when initialized and logged in; otherwise it just logs. No event is
    /// raised on either path.
    /// </summary>
    public override void Logout()
    {
        if (IsInitializedAndLoggedIn())
        {
            logger.Log("Calling Facebook LogOut");
            FB.LogOut();
        }
        else
        {
            logger.Log("Facebook is already logged out.");
        }
    }

    public override bool IsInitializedAndLoggedIn()
    {
        return FB.IsInitialized && FB.IsLoggedIn;
    }

    /// <summary>
    /// The not-logged-in case passes the key GUI_FACEBOOK_NOT_LOGGED_IN to the failed event, while
    /// the empty-link case passes readable text.
    /// </summary>
    public override void ShareLink(string linkURL)
    {
        if (IsInitializedAndLoggedIn())
        {
            if (string.IsNullOrEmpty(linkURL))
            {
                string error = "Unable to share link to Facebook. linkURL was empty.";
                logger.Log(error);
                RaiseOnFacebookShareLinkFailed(error);
            }
            else
            {
                logger.Log("Calling Facebook ShareLink");
                // Title and description go as empty strings with no image. new Uri throws
                // UriFormatException for text that is not an absolute URI, and nothing here
                // catches it.
                FB.ShareLink(new Uri(linkURL), string.Empty, string.Empty, null, OnShareLinkCallback);
            }
        }
        else
        {
            logger.Log("Unable to share to Facebook. You are not logged into Facebook.");
            RaiseOnFacebookShareLinkFailed("GUI_FACEBOOK_NOT_LOGGED_IN");
        }
    }

    /// <summary>
    /// Same checks as the one-argument overload, but it passes title and description through; a
    /// null or empty imageURL becomes a null image URI.
    /// </summary>
    public override void ShareLink(string linkURL, string linkTitle, string linkDescription, string imageURL)
    {
        if (IsInitializedAndLoggedIn())
        {
            if (string.IsNullOrEmpty(linkURL))
            {
                string error = "Unable to share link to Facebook. linkURL was empty.";
                logger.Log(error);
                RaiseOnFacebookShareLinkFailed(error);
            }
            else
            {
                logger.Log("Calling Facebook ShareLink for Photo");
                FB.ShareLink(new Uri(linkURL), linkTitle, linkDescription, string.IsNullOrEmpty(imageURL) ? null : new Uri(imageURL), OnShareLinkCallback);
            }
        }
        else
        {
            logger.Log("Unable to share to Facebook. You are not logged into Facebook.");
            RaiseOnFacebookShareLinkFailed("GUI_FACEBOOK_NOT_LOGGED_IN");
        }
    }

    /// <summary>
    /// Empty links are rejected before the SDK call, and toId and mediaSource go to FeedShare
    /// unchanged. The outcome arrives in OnShareFeedCallback.
    /// </summary>
    public override void ShareToFeed(string toId, string linkURL, string linkTitle, string linkCaption, string linkDescription, string imageURL, string mediaSource)
    {
        if (IsInitializedAndLoggedIn())
        {
            if (string.IsNullOrEmpty(linkURL))
            {
                string error = "Unable to share feed to Facebook. linkURL was empty.";
                logger.Log(error);
                RaiseOnFacebookShareFeedFailed(error);
            }
            else
            {
                logger.Log("Calling Facebook FeedShare");
                FB.FeedShare(toId, string.IsNullOrEmpty(linkURL) ? null : new Uri(linkURL), linkTitle, linkCaption, linkDescription, string.IsNullOrEmpty(imageURL) ? null : new Uri(imageURL), mediaSource, OnShareFeedCallback);
            }
        }
        else
        {
            logger.Log("Unable to share to Facebook. You are not logged into Facebook.");
            RaiseOnFacebookShareFeedFailed("GUI_FACEBOOK_NOT_LOGGED_IN");
        }
    }


    #region service callbacks

    /// <summary>
    /// Runs when FB.Init finishes and sets IsInitialized only if the SDK reports ready. On failure
    /// it logs a warning; OnFacebookInitializationFailed is not raised.
    /// </summary>
    void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            IsInitialized = true;

            if (FB.IsLoggedIn)
            {
                logger.Log("Facebook is logged in.");
            }
            else
            {
                logger.Log("Facebook is not logged in.");
            }

            FB.ActivateApp();
        }
        else
        {
            logger.LogWarning("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// The SDK calls this when its UI hides or shows the game. With isGameShown true it re-runs
    /// Initialize, which with the SDK already up only activates the app.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (isGameShown)
        {
            logger.Log("Resuming application - initializing Facebook.");
            Initialize();
        }
    }

    /// <summary>
    /// Success is judged by FB.IsLoggedIn, not by the result's fields. When the user is not logged
    /// in, the payload is Error if present, else RawResult. For example, a cancelled login with no
    /// error passes RawResult to the cancelled event.
    /// </summary>
    void OnLoginCallback(IResult result)
    {
        if (result == null)
        {
            logger.Log("Facebook login failed. Result was null.");
            RaiseOnFacebookLoginFailed("Facebook login failed. Result was null.");
            return;
        }

        if (FB.IsLoggedIn)
        {
            logger.Log(string.Format("Facebook login succeeded. Result: {0}", result.RawResult));
            RaiseOnFacebookLoginSucceeded(result.RawResult);
        }
        else
        {
            string data = string.IsNullOrEmpty(result.Error) ? result.RawResult : result.Error;
            if (result.Cancelled)
            {
                logger.Log(string.Format("Facebook login cancelled. Result: {0}", data));
                RaiseOnFacebookLoginCancelled(data);
            }
            else
            {
                logger.Log(string.Format("Facebook login failed. Result: {0}", data));
                RaiseOnFacebookLoginFailed(data);
            }
        }
    }

    /// <summary>
    /// An error outranks cancellation, so a result with both fires only the failed event. The
    /// placeholder texts appear only in logs; the events get the raw Error or RawResult, which may
    /// be null or empty.
    /// </summary>
    void OnShareLinkCallback(IResult result)
    {
        if (result == null)
        {
            logger.Log("Facebook share link failed. Result was null.");
            RaiseOnFacebookShareLinkFailed("Facebook share link failed. Result was null.");
            return;
        }

        string error = string.IsNullOrEmpty(result.Error) ? "No error data available." : result.Error;
        string data = string.IsNullOrEmpty(result.RawResult) ? "No result data available." : result.RawResult;

        if (!string.IsNullOrEmpty(result.Error))
        {
            logger.LogError(string.Format("Facebook share link failed. Error: {0}", error));
            RaiseOnFacebookShareLinkFailed(result.Error);
        }
        else if (result.Cancelled)
        {
            logger.Log(string.Format("Facebook share link cancelled. Result: {0}", data));
            RaiseOnFacebookShareLinkCancelled(result.RawResult);
        }
        else
        {
            logger.Log(string.Format("Facebook share link succeeded. Result: {0}", data));
            RaiseOnFacebookShareLinkSucceeded(result.RawResult);
        }
    }

    /// <summary>
    /// Uses the same decision order as OnShareLinkCallback, but its cancelled log line prints
    /// RawResult without the placeholder.
    /// </summary>
    void OnShareFeedCallback(IResult result)
    {
        if (result == null)
        {
            logger.Log("Facebook share feed failed. Result was null.");
            RaiseOnFacebookShareFeedFailed("Facebook share feed failed. Result was null.");
            return;
        }

        string error = string.IsNullOrEmpty(result.Error) ? "No error data available." : result.Error;
        string data = string.IsNullOrEmpty(result.RawResult) ? "No result data available." : result.RawResult;

        if (!string.IsNullOrEmpty(result.Error))
        {
            logger.LogError(string.Format("Facebook share feed failed. Error: {0}", error));
            RaiseOnFacebookShareFeedFailed(result.Error);
        }
        else if (result.Cancelled)
        {
            logger.Log(string.Format("Facebook share feed cancelled. Result: {0}", result.RawResult));
            RaiseOnFacebookShareFeedCancelled(result.RawResult);
        }
        else
        {
            logger.Log(string.Format("Facebook share feed succeeded. Result: {0}", data));
            RaiseOnFacebookShareFeedSucceeded(result.RawResult);
        }
    }

    /// <summary>
    /// Uses the same order as the share callbacks. The cancelled event gets the placeholder-filled
    /// data, and success passes the token string from result.AccessToken.
    /// </summary>
    void OnRefreshAccessTokenCallback(IAccessTokenRefreshResult result)
    {
        if (result == null)
        {
            logger.Log("Facebook refresh access token failed. Result was null.");
            RaiseOnFacebookRefreshAccessTokenFailed("Facebook refresh access token failed. Result was null.");
            return;
        }

        string error = string.IsNullOrEmpty(result.Error) ? "No error data available." : result.Error;
        string data = string.IsNullOrEmpty(result.RawResult) ? "No result data available." : result.RawResult;

        if (!string.IsNullOrEmpty(result.Error))
        {
            logger.LogError(string.Format("Facebook refresh access token failed. Error: {0}", error));
            RaiseOnFacebookRefreshAccessTokenFailed(result.Error);
        }
        else if (result.Cancelled)
        {
            logger.Log(string.Format("Facebook refresh access token cancelled. Result: {0}", data));
            RaiseOnFacebookRefreshAccessTokenCancelled(data);
        }
        else
        {
            logger.Log(string.Format("Facebook refresh access token succeeded. Result: {0}", data));
            RaiseOnFacebookRefreshAccessTokenSucceeded(result.AccessToken.TokenString);
        }
    }

    #endregion
}
