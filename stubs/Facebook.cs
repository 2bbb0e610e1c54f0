// Stand-in for the Facebook sign-in SDK (Facebook.Unity): login issues an access token for the
// Facebook account in accounts.json, or is cancelled when there is none; the Graph API answers
// "me" for a token it issued and an error for any other.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    internal class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        private static readonly Dictionary<string, JObject> tokens = new Dictionary<string, JObject>();

        /// <summary>
        /// The callback runs at once, before this returns, and no dialog is shown, whereas the real
        /// SDK asks the user and answers later.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            JObject account = Accounts.get("facebook");
            if (account == null)
            {
                callback(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = account;
            callback(new Result { RawResult = new JObject { ["access_token"] = token, ["user_id"] = account["id"], ["granted_permissions"] = new JArray(permissions) }.ToString() });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string token = query.Split('?', '&').FirstOrDefault(p => p.StartsWith("access_token="))?.Substring("access_token=".Length);
            // Only queries starting "me?" with a token issued above succeed, whereas the real
            // Graph API serves many other paths.
            if (!query.StartsWith("me?") || token == null || !tokens.TryGetValue(token, out JObject account))
            {
                callback(new Result { Error = "Invalid OAuth access token." });
                return;
            }
            JObject picture = new JObject { ["data"] = new JObject { ["url"] = Accounts.photo(account) } };
            callback(new Result { RawResult = new JObject { ["id"] = account["id"], ["name"] = account["name"], ["picture"] = picture }.ToString() });
        }
    }
}
