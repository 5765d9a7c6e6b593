// Stand-in for Facebook.Unity results (IResult, ILoginResult, IGraphResult): the error text or the raw JSON answer the sign-in stand-in reports.
namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>Null on success.</summary>
        string Error { get; }

        /// <summary>The answer as JSON text.</summary>
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult
    {
        public string Error { get; private set; }
        public string RawResult { get; private set; }

        internal Result(string error, string rawResult)
        {
            Error = error;
            RawResult = rawResult;
        }
    }
}
