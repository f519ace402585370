// Stands in for Unity's WWW: a real HTTP GET, sent to this machine's server stand-in.
using System;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>
    /// Every request goes to the address that the setting UNITY_WWW_SERVER gives, keeping the path
    /// and query of the address asked for. It is answered before the constructor returns.
    /// </summary>
    public class WWW
    {
        public static string serverAddress = Environment.GetEnvironmentVariable("UNITY_WWW_SERVER");
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; }
        public string text { get; } = "";
        public string error { get; }
        public bool isDone { get; }

        public WWW(string url)
        {
            this.url = url;
            isDone = true;
            if (string.IsNullOrEmpty(serverAddress))
            {
                error = "no server set: UNITY_WWW_SERVER is empty";
                return;
            }
            try
            {
                Uri target = new Uri(new Uri(serverAddress), new Uri(url).PathAndQuery);
                using HttpResponseMessage response = Client.GetAsync(target).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
