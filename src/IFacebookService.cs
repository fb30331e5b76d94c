/*
 * Abstract base for Facebook services. It holds one public Action for each outcome of
 * initialization, login, link share, feed share and token refresh, plus the IsInitialized and
 * IsSupported flags. Subclasses implement the abstract calls and report results through the
 * protected Raise methods, each of which invokes its matching Action with a data string.
 */
using System;
using Facebook.Unity;

public abstract class IFacebookService
{
    #region members

    /// <summary>
    /// Each Action starts as an empty delegate, so a Raise call works with no listeners. Attach
    /// with +=, because = replaces the default and any other listeners, and assigning null makes
    /// the matching Raise throw NullReferenceException.
    /// </summary>
    public Action<string> OnFacebookInitializationFailed = delegate (string data) { };
    public Action<string> OnFacebookLoginFailed = delegate (string data) { };
    public Action<string> OnFacebookLoginCancelled = delegate (string data) { };
    public Action<string> OnFacebookLoginSucceeded = delegate (string data) { };

    public Action<string> OnFacebookShareLinkFailed = delegate (string data) { };
    public Action<string> OnFacebookShareLinkCancelled = delegate (string data) { };
    public Action<string> OnFacebookShareLinkSucceeded = delegate (string data) { };

    public Action<string> OnFacebookShareFeedFailed = delegate (string data) { };
    public Action<string> OnFacebookShareFeedCancelled = delegate (string data) { };
    public Action<string> OnFacebookShareFeedSucceeded = delegate (string data) { };

    public Action<string> OnFacebookRefreshAccessTokenFailed = delegate (string data) { };
    public Action<string> OnFacebookRefreshAccessTokenCancelled = delegate (string data) { };
    public Action<string> OnFacebookRefreshAccessTokenSucceeded = delegate (string data) { };

    /// <summary>
    /// Plain public flags written by subclasses; nothing in this base reads them.
    /// </summary>
    public bool IsInitialized;
    public bool IsSupported;

    #endregion

    #region public interface methods

    /// <summary>
    /// Login, share and refresh outcomes are reported through the events rather than return values;
    /// only GetAccessToken and IsInitializedAndLoggedIn return results.
    /// </summary>
    public abstract AccessToken GetAccessToken();
    public abstract void Login();
    public abstract void Logout();
    public abstract bool IsInitializedAndLoggedIn();
    public abstract void ShareLink(string linkURL);
    public abstract void ShareLink(string linkURL, string linkTitle, string linkDescription, string imageURL);
    public abstract void ShareToFeed(string toId, string linkURL, string linkTitle, string linkCaption, string linkDescription, string imageURL, string mediaSource);

    /// <summary>
    /// Despite its name, this fires OnFacebookInitializationFailed; FacebookService calls it when
    /// Login finds the SDK not ready.
    /// </summary>
    protected void RaiseOnFacebookNotInitialized(string data)
    {
        OnFacebookInitializationFailed(data);
    }

    protected void RaiseOnFacebookLoginFailed(string data)
    {
        OnFacebookLoginFailed(data);
    }

    protected void RaiseOnFacebookLoginCancelled(string data)
    {
        OnFacebookLoginCancelled(data);
    }

    protected void RaiseOnFacebookLoginSucceeded(string data)
    {
        OnFacebookLoginSucceeded(data);
    }

    /// <summary>
    /// Share-link failures carry either a readable message, a GUI key string or the SDK's raw error
    /// text, depending on the caller.
    /// </summary>
    protected void RaiseOnFacebookShareLinkFailed(string data)
    {
        OnFacebookShareLinkFailed(data);
    }
    protected void RaiseOnFacebookShareLinkCancelled(string data)
    {
        OnFacebookShareLinkCancelled(data);
    }
    protected void RaiseOnFacebookShareLinkSucceeded(string data)
    {
        OnFacebookShareLinkSucceeded(data);
    }


    protected void RaiseOnFacebookShareFeedFailed(string data)
    {
        OnFacebookShareFeedFailed(data);
    }
    protected void RaiseOnFacebookShareFeedCancelled(string data)
    {
        OnFacebookShareFeedCancelled(data);
    }
    protected void RaiseOnFacebookShareFeedSucceeded(string data)
    {
        OnFacebookShareFeedSucceeded(data);
    }

    protected void RaiseOnFacebookRefreshAccessTokenFailed(string data)
    {
        OnFacebookRefreshAccessTokenFailed(data);
    }
    protected void RaiseOnFacebookRefreshAccessTokenCancelled(string data)
    {
        OnFacebookRefreshAccessTokenCancelled(data);
    }
    /// <summary>
    /// In FacebookService, success carries the refreshed token string, not a readable message.
    /// </summary>
    protected void RaiseOnFacebookRefreshAccessTokenSucceeded(string data)
    {
        OnFacebookRefreshAccessTokenSucceeded(data);
    }

    #endregion

}
