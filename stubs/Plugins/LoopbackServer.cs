// Stands in for the servers that the game asks: Alraren's web service and analytics, and the world-time service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;

/// <summary>
/// Listens on this machine's address that it is given. It knows no subscription until a test's
/// own call adds one.
/// </summary>
public class LoopbackServer : IDisposable
{
    readonly HttpListener _listener = new HttpListener();
    readonly Dictionary<string, string> _subscriptions = new Dictionary<string, string>();

    /// <summary>The analytics events recorded, each as its event and phone.</summary>
    public readonly List<string> events = new List<string>();

    /// <summary>When a test's own call sets it, the world-time service answers with this body and no date.</summary>
    public string timeFailure;

    public LoopbackServer(string address)
    {
        _listener.Prefixes.Add(address);
        _listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void AddSubscription(string token, string phone)
    {
        lock (_subscriptions)
            _subscriptions[token] = phone;
    }

    public void Dispose() => _listener.Close();

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            int status = 200;
            string body = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, ref status);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    string Answer(string path, System.Collections.Specialized.NameValueCollection query, ref int status)
    {
        lock (_subscriptions)
        {
            if (path.EndsWith("/irancell.php") && query["action"] == "status")
            {
                bool subscribed = _subscriptions.TryGetValue(query["token"] ?? "", out string phone) && phone == query["phone"];
                return "{\"subscribed\":\"" + (subscribed ? "true" : "false") + "\"}";
            }
            if (path.Contains("/purchases/subscriptions/") && path.EndsWith(":cancel"))
            {
                string token = path.Substring(path.LastIndexOf("/tokens/") + "/tokens/".Length);
                token = token.Substring(0, token.Length - ":cancel".Length);
                if (_subscriptions.Remove(token))
                    return "{\"cancelled\":\"" + token + "\"}";
                status = 404;
                return "404: no subscription with this token";
            }
            if (path.EndsWith("/analytic/create/"))
            {
                lock (events)
                    events.Add(query["event"] + " " + query["phone"]);
                return "{\"recorded\":\"" + query["event"] + "\"}";
            }
            if (path.EndsWith("/get-time-zone") && query["zone"] == "Asia/Tehran")
            {
                if (timeFailure != null)
                    return timeFailure;
                // Tehran keeps UTC+3:30 all year.
                string now = DateTime.UtcNow.AddHours(3.5).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                return "{\"formatted\":\"" + now + "\",\"zoneName\":\"Asia/Tehran\"}";
            }
            status = 404;
            return "404: not found";
        }
    }
}
