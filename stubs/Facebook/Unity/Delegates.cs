// Stand-in for Facebook.Unity delegates (InitDelegate, FacebookDelegate<T>) and HttpMethod: the callback shapes of the sign-in stand-in.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}
