// Stand-in for Facebook.Unity.FB: Init, log in/out as FB_USER_ID/FB_USER_NAME (defaults 1001, Player) with a fresh access token, and "/me" answering that user's id and first name as JSON; posts nothing anywhere.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private const int Token_Lifetime_Days = 60;

        private static int _activations;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Debug.Log("FB: initialized");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            if (!IsInitialized)
            {
                Debug.LogWarning("FB: ActivateApp before Init");
                return;
            }
            _activations++;
            Debug.Log("FB: app activated (" + _activations + ")");
        }

        /// <summary>Logs in at once as the configured user with a new token valid for 60 days.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // The permissions argument is ignored and no dialog is shown, so log-in always
            // succeeds once Init has run, unlike the Facebook SDK, which asks the user to sign in
            // and grant the permissions.
            Result result;
            if (!IsInitialized)
            {
                result = new Result("FB.Init has not been called", null);
            }
            else
            {
                AccessToken token = new AccessToken(Guid.NewGuid().ToString("N"), UserId(), DateTime.UtcNow.AddDays(Token_Lifetime_Days));
                AccessToken.CurrentAccessToken = token;

                result = new Result(null, System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object>
                {
                    { "user_id", token.UserId },
                    { "access_token", token.TokenString }
                }));
                Debug.Log("FB: logged in as " + UserName() + " (" + token.UserId + ")");
            }

            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            if (AccessToken.CurrentAccessToken != null)
            {
                Debug.Log("FB: logged out");
            }
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers GET "/me" with the logged-in user's fields asked for ("?fields=a,b") among id and first_name.
        /// Anything else, or a call while logged out, answers an error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result;
            string path = query ?? string.Empty;
            string fieldList = string.Empty;
            int queryStart = path.IndexOf('?');
            if (queryStart >= 0)
            {
                foreach (string pair in path.Substring(queryStart + 1).Split('&'))
                {
                    if (pair.StartsWith("fields=", StringComparison.Ordinal))
                    {
                        fieldList = Uri.UnescapeDataString(pair.Substring("fields=".Length));
                    }
                }
                path = path.Substring(0, queryStart);
            }

            if (!IsLoggedIn)
            {
                result = new Result("An active access token must be used to query information about the current user.", null);
            }
            else if (method != HttpMethod.GET || path.Trim('/') != "me")
            {
                result = new Result("Unsupported request: " + method + " " + query, null);
            }
            else
            {
                result = new Result(null, System.Text.Json.JsonSerializer.Serialize(DescribeUser(fieldList)));
            }

            if (callback != null)
            {
                callback(result);
            }
        }

        private static Dictionary<string, object> DescribeUser(string fieldList)
        {
            string name = UserName();
            int space = name.IndexOf(' ');
            Dictionary<string, object> fields = new Dictionary<string, object>();
            foreach (string field in fieldList.Split(','))
            {
                switch (field.Trim())
                {
                    case "id":
                        fields["id"] = AccessToken.CurrentAccessToken.UserId;
                        break;
                    case "first_name":
                        fields["first_name"] = space < 0 ? name : name.Substring(0, space);
                        break;
                }
            }
            return fields;
        }

        private static string UserId()
        {
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            return string.IsNullOrEmpty(id) ? "1001" : id;
        }

        private static string UserName()
        {
            string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
            return string.IsNullOrEmpty(name) ? "Player" : name;
        }
    }
}
