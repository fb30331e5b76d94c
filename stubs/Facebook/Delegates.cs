// Stands in for the Facebook SDK for Unity: the callbacks the SDK calls.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
