// Stand-in for the Unity engine's WWW, WWWForm and JsonUtility: real HTTP through HttpClient,
// JSON through Newtonsoft.Json. Requests for http://games.example go to the base address in
// the setting GAME_SERVER when it is set.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW : IDisposable
    {
        const string GameHost = "http://games.example";
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<HttpResponseMessage> response;
        string body;

        public WWW(string url) { response = client.GetAsync(Route(url)); }

        public WWW(string url, WWWForm form) { response = client.PostAsync(Route(url), new FormUrlEncodedContent(form.fields)); }

        static string Route(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (!string.IsNullOrEmpty(server) && url.StartsWith(GameHost, StringComparison.Ordinal))
                return server.TrimEnd('/') + url.Substring(GameHost.Length);
            return url;
        }

        public bool isDone { get { return response.IsCompleted; } }

        public string error
        {
            get
            {
                if (!response.IsCompleted)
                    return null;
                if (!response.IsCompletedSuccessfully)
                    return response.Exception.GetBaseException().Message;
                HttpResponseMessage r = response.Result;
                return r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase;
            }
        }

        public string text
        {
            get
            {
                if (body == null && response.IsCompletedSuccessfully)
                    body = response.Result.Content.ReadAsStringAsync().Result;
                return body ?? "";
            }
        }

        public void Dispose() { }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also writes public properties, unlike Unity's JsonUtility, which writes only
        /// serializable fields.
        /// </summary>
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }
}
