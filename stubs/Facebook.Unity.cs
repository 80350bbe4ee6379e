// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in and social service that is
// not rebuilt here. Signed out until the host signs in; AppRequest answers from its input.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum OGActionType
    {
        SEND
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IAppRequestResult : IResult
    {
    }

    public static class FB
    {
        static int lastRequest;

        public static bool IsLoggedIn { get; set; }

        // Signed in: a RawResult naming a new request id and the `to` ids. Signed out: an Error.
        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            AppRequestResult result = new AppRequestResult();
            if (IsLoggedIn)
                result.RawResult = "{\"request\":\"" + ++lastRequest + "\",\"to\":[\"" + string.Join("\",\"", to) + "\"]}";
            else
                result.Error = "Not signed in";
            callback(result);
        }

        class AppRequestResult : IAppRequestResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public string RawResult { get; set; }
        }
    }
}
