// Stands in for the Facebook SDK for Unity: the results its calls hand back.
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    /// <summary>
    /// One result type serves every call: an error, or the raw answer and, for a token refresh,
    /// the token. Nothing is ever cancelled.
    /// </summary>
    internal class Result : ILoginResult, IShareResult, IAccessTokenRefreshResult
    {
        public Result(string rawResult, string error, AccessToken accessToken)
        {
            RawResult = rawResult;
            Error = error;
            AccessToken = accessToken;
        }

        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get { return false; } }
        public AccessToken AccessToken { get; private set; }
    }
}
